/*
 * Starts a Branch deep-link session when the object starts. It then writes to the console either
 * the error or, when the opened link carried control parameters, the link's object and properties
 * as JSON.
 */
using System;

public class BranchBehaviorScript : UnityEngine.MonoBehaviour
{
    void Start()
    {
        Branch.initSession(CallbackWithBranchUniversalObject);
    }

    void CallbackWithBranchUniversalObject(BranchUniversalObject universalObject, BranchLinkProperties linkProperties, string error)
    {
        if (error != null)
            Console.WriteLine("Oh no, something went wrong: " + error);
        else if (linkProperties.controlParams.Count > 0)
            Console.WriteLine("Branch initialization completed with the following params: " + universalObject.ToJsonString() + linkProperties.ToJsonString());
    }
}
