/*
 * Copies the player's win count into an int variable on another FSM, then fires Successd or Faield
 * on that FSM.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using CodeControl;

public class GetCountOfWins : FsmStateAction
{
    public FsmString WinVariableName = "Wins";
    public FsmOwnerDefault TargetFsm;
    public FsmEvent Successd;
    public FsmEvent Faield;

    public override void OnEnter()
    {
        try
        {
            var targetFsm = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
            // The variable is looked up by the name in WinVariableName, which is "Wins" by
            // default.
            targetFsm.FsmVariables.GetFsmInt(WinVariableName.Value).Value = ValueUtility.Instance.GetPlayer.Wins;


            // The event goes to the target FSM, not to the FSM that owns this action.
            targetFsm.Fsm.Event(Successd);
        }
        catch (Exception exception)
        {
            var targetFsm = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
            targetFsm.Fsm.Event(Faield);
        }


        base.OnEnter();
    }
}
