// Stand-in for the Branch deep-link SDK: a session opens at once with no link (empty params, no error).
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Branch
{
    public static void initSession(Action<BranchUniversalObject, BranchLinkProperties, string> callback)
    {
        callback(new BranchUniversalObject(), new BranchLinkProperties(), null);
    }
}

public class BranchUniversalObject
{
    public string ToJsonString() { return JsonConvert.SerializeObject(this); }
}

public class BranchLinkProperties
{
    public Dictionary<string, string> controlParams = new Dictionary<string, string>();

    public string ToJsonString() { return JsonConvert.SerializeObject(this); }
}
