/*
 * Branches on whether Fyber's CacheManager reports cached videos and sends one of two events. The
 * action never calls Finish, so the state ends only through those events.
 */
using FyberPlugin;
using HutongGames.PlayMaker;
using UnityEngine;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

[ActionCategory("FyberUtils")]
[Tooltip("Determines the status of the currently caching video")]
public class IsAdsPrecached : FsmStateAction
{
    [Tooltip("Detects whether the video is fully cached or not")]
    public FsmEvent EventCached;
    [Tooltip("Detects whether the video is fully cached or not")]
    public FsmEvent EventNotCached;
    public override void OnEnter()
    {
        Fsm.Event(CacheManager.HasCachedVideos() ? EventCached : EventNotCached);
    }
}
