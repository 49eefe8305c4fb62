/*
 * Branches a PlayMaker state on the player's ArenaThree condition: Present sends Success, and any
 * other value or an exception sends Failed. Both events come from the MyFsmStateAction base, and
 * this action calls no Finish.
 */
using System;
using UnityEngine;

public class ArenaThreeCheck : MyFsmStateAction
{
    public ArenaThreeCheck()
    {
    }

    public override void OnEnter()
    {
        try
        {
            if (ValueUtility.Instance.GetPlayer.ArenaThree == ArenaThreeCondition.Present)
            {
                Fsm.Event(Success);
            }
            else
            {
                Fsm.Event(Failed);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + Fsm.GameObject.name + " Stack Is : " +
                           e.StackTrace);
            Fsm.Event(Failed);
        }
    }

    public override void OnExit()
    {
        Success = null;
        Failed = null;
        base.OnExit();
    }
}
