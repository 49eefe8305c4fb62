/*
 * Connects to Tapjoy if needed, registers the player id, and requests and shows content for the
 * placement named in PlacementName. OnEnter subscribes to the static Tapjoy and placement events,
 * and OnExit removes the same seven handlers, so they are attached only while the state is active.
 * When already connected, the request is made straight away; otherwise Connect is called and the
 * connect-success handler makes it. The action never calls Finish, and most handlers only log.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using TapjoyUnity;

[ActionCategory("Tapjoy Utils")]
[HutongGames.PlayMaker.Tooltip("Handles tapjoy tasks")]
public class TapjoyHandler : FsmStateAction
{
    [UnityEngine.Tooltip("Name of the placement defined in the tapjoy dashboard")]
    public FsmString PlacementName = new FsmString("test");

    public override void OnEnter()
    {
        Tapjoy.OnConnectSuccess += Tapjoy_OnConnectSuccess;
        Tapjoy.OnConnectFailure += Tapjoy_OnConnectFailure;
        TJPlacement.OnRequestSuccess += TJPlacement_OnRequestSuccess;
        TJPlacement.OnRequestFailure += TJPlacement_OnRequestFailure;

            TJPlacement.OnContentReady += TJPlacement_OnContentReady;
            TJPlacement.OnContentShow += TJPlacement_OnContentShow;
            TJPlacement.OnContentDismiss += TJPlacement_OnContentDismiss;

        // The else branch repeats the steps of Tapjoy_OnConnectSuccess for when the connection
        // already exists.
        if (!Tapjoy.IsConnected)
        {
            Tapjoy.Connect();
        }
        else
        {
            MakeLog("TJ ConnectSuccess");
            Tapjoy.SetUserID(ValueUtility.Instance.GetPlayer.PlayerId.ToString());

            // Create a placement

            TJPlacement placement = TJPlacement.CreatePlacement(PlacementName.Value);
            placement.RequestContent();
        }
    }


    public override void OnExit()
    {
        // The events are static, so removing the handlers keeps a finished action from receiving
        // later Tapjoy events.
        Tapjoy.OnConnectSuccess -= Tapjoy_OnConnectSuccess;
        Tapjoy.OnConnectFailure -= Tapjoy_OnConnectFailure;
        TJPlacement.OnRequestSuccess -= TJPlacement_OnRequestSuccess;
        TJPlacement.OnRequestFailure -= TJPlacement_OnRequestFailure;

        TJPlacement.OnContentReady -= TJPlacement_OnContentReady;
        TJPlacement.OnContentShow -= TJPlacement_OnContentShow;
        TJPlacement.OnContentDismiss -= TJPlacement_OnContentDismiss;
    }

    public void MakeLog(string log)
    {
        Debug.LogError(string.Format("*** {0}", log));
    }

    void Tapjoy_OnConnectFailure()
    {
        MakeLog("TJ ContentFailure");
    }

    void Tapjoy_OnConnectSuccess()
    {
        MakeLog("TJ ConnectSuccess");
        // The user id is the player's numeric id as a string and is set before the placement
        // request.
        Tapjoy.SetUserID(ValueUtility.Instance.GetPlayer.PlayerId.ToString());

        // Create a placement

        TJPlacement placement = TJPlacement.CreatePlacement(PlacementName.Value);
        placement.RequestContent();
    }

    void TJPlacement_OnContentDismiss(TJPlacement placement)
    {
       
        MakeLog("TJ ContentDismissed");

    }

    void TJPlacement_OnContentShow(TJPlacement placement)
    {
    }

    void TJPlacement_OnContentReady(TJPlacement placement)
    {
        // Content is shown only if the placement reports it ready at this event; otherwise the
        // attempt is only logged and not retried.
        if (placement.IsContentReady())
        {
            placement.ShowContent();
         
        }
        else
        {
            MakeLog("TJ Content Not Ready");
        }
    }

    void TJPlacement_OnRequestFailure(TJPlacement placement, string error)
    {
        MakeLog("TJ RequestFailed");
    }

    void TJPlacement_OnRequestSuccess(TJPlacement placement)
    {
        if (placement.IsContentAvailable())
        {
            MakeLog("ContentAvailable");
        }
        else
        {
            MakeLog("ContentNotAvailable");
        }
    }
}
