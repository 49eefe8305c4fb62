// Stand-in for Google Universal Analytics' global Analytics holder (Analytics.gua): records hits, sends nothing.
public class Analytics
{
    public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}
