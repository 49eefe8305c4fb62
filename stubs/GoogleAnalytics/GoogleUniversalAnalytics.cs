// Stand-in for Google Universal Analytics' tracker object: records hits, sends nothing.
using System.Collections.Generic;

public class GoogleUniversalAnalytics
{
    public string appVersion;
    public string userID;
    public List<string> Hits = new List<string>();

    public void setUserID(string id)
    {
        userID = id;
    }

    public void sendEventHit(string category, string action, string label, int value, int sessionControl)
    {
        Hits.Add(category + "/" + action + "/" + label + "/" + value);
    }
}
