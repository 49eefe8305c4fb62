/*
 * Compares the player's previous level with the current one and fires Success on a level-up,
 * otherwise Failed. Both values are copied into OLevel and CLevel first.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using CodeControl;

public class CheckLevelUp : FsmStateAction
{
    [RequiredField]
    public FsmInt CLevel;

    [RequiredField]
    public FsmInt OLevel;

    public FsmEvent Success;
    public FsmEvent Failed;

    public override void OnEnter()
    {
        try
        {
               OLevel.Value = ValueUtility.Instance.GetPlayer.OldLevel;
               CLevel.Value = ValueUtility.Instance.GetPlayer.Level;

               if (ValueUtility.Instance.GetPlayer.OldLevel < ValueUtility.Instance.GetPlayer.Level)
               {
                      Fsm.Event(Success);
               }
               else
               {
                      Fsm.Event(Failed);
               }
               // OldLevel is set to Level after the comparison, so a second check with no new
               // level gain fires Failed.
               ValueUtility.Instance.GetPlayer.OldLevel = ValueUtility.Instance.GetPlayer.Level;
        }
        catch (Exception e)
        {
               // An exception also fires Failed, which is indistinguishable from "no level-up".
               Fsm.Event(Failed);
        }

        base.OnEnter();
    }
}
