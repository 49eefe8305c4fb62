using UnityEngine;
using UnityEngine.UI;

public class TextLengthCutter : MonoBehaviour {

    Text text;
    public int Length = 10;
    void Start () {
        text = GetComponent<Text>();
        int length = text.text.Length;
        string result = string.Empty;
        int offset = 0;
        
        // Text no longer than Length is left unchanged. For 25 characters and Length 10 the result
        // is the first 10, "\r\n", the next 10, "\r\n", then the last 5.
        while ((length = length - Length) > -Length)
        {
            result += text.text.Substring(offset, (Mathf.Clamp(Length, 0, text.text.Length - offset))) + ((length > 0) ? "\r\n" : string.Empty);
            offset += Length ;
        }
        if (offset == 0)
        {
            text.text = text.text;
        }
        else
        {
            text.text = result;
        }
    }
}
