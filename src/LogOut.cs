/*
 * Marks the current player as no longer linked to a mobile number and fires Success. Errors are
 * logged and stored, and Failed fires.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;
using UnityEngine;



using System.Collections;
using CodeControl;

public class LogOut : MyFsmStateAction
{




    public override void OnEnter()
    {
        try
        {
            
            // Only the in-memory setting flag is cleared here.
            ValueUtility.Instance.GetPlayer.Setting.LinkToMobile = false;

            Fsm.Event(Success);
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + Fsm.GameObject.name + " Stack Is : " + e.StackTrace);
            // ErrorMessage receives the same text that was logged just above.
            ErrorMessage = "Error Message Is : " + e.Message + " In " + Fsm.GameObject.name + " Stack Is : " + e.StackTrace;
            Fsm.Event(Failed);
        }

        base.OnEnter();
    }
}
