/*
 * Looks up the arena config whose Level equals ArenaLevel, broadcasts it in an ArenaMessage, and
 * then sends the success event by name to the TargetFsm FSM. Any exception, including First
 * finding no matching level, sends the failure event name to the same FSM instead.
 */
using System.Linq;
using CodeControl;
using HutongGames.PlayMaker;
using UnityEngine;

public class ArenaInfoPopup : FsmStateAction
{
    [RequiredField]
    [Note("Arena Level Start From 0 And Max Of This Is 6")]
    public FsmInt ArenaLevel;

    [RequiredField]
    public FsmOwnerDefault TargetFsm;

    [RequiredField]
    public FsmString SuccessEventName = "Success";

    [RequiredField]
    public FsmString FailedEventName = "Failed";

    public ArenaInfoPopup()
    {
    }

    public override void OnEnter()
    {
        try
        {
            var arenaModel = ValueUtility.Instance.Config.ArenaConfig.First(t => t.Level == ArenaLevel.Value);
            Message.Send(StaticValue.ArenaMessage, new ArenaMessage
            {
                Arena = arenaModel
            });
            var targetFSM = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
            // The message goes out before the event, so listeners already have the arena model
            // when the target FSM reacts.
            targetFSM.SendEvent(SuccessEventName.Value);
        }
        catch (System.Exception)
        {
            var targetFSM = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
            targetFSM.SendEvent(FailedEventName.Value);
        }

        base.OnEnter();
    }
}
