// Stand-in for the Persian text fixer's StringExtensions: hands the text back (no letter shaping), with Persian digits when asked.
using System.Text;

public static class StringExtensions
{
    public static string ToPersian(this string text, bool hindoNumbers)
    {
        if (text == null || !hindoNumbers)
            return text;
        var sb = new StringBuilder(text.Length);
        foreach (char c in text)
            sb.Append(c >= '0' && c <= '9' ? (char)('\u06F0' + (c - '0')) : c);
        return sb.ToString();
    }
}
