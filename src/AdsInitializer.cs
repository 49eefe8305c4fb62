/*
 * Starts the Fyber SDK from a PlayMaker state with the configured app id and the current player's
 * id, then finishes the action at once.
 */
using FyberPlugin;
using HutongGames.PlayMaker;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("FyberUtils")]
[Tooltip("Initialize fyber tasks")]

public class AdsInitializer : FsmStateAction
{   
    [UnityEngine.Tooltip("The id provided by Fyber")]
    public FsmString AppId;

    public string PlayerId
    {
        // Uses "-100" as the user id when no player is loaded.
        get { return ValueUtility.Instance.GetPlayer == null ? "-100" : ValueUtility.Instance.GetPlayer.PlayerId.ToString(); }
    }

    public override void OnEnter()
    {
        Fyber.With(AppId.Value).WithUserId(PlayerId).Start();
        Finish();
    }

}
