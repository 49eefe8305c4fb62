/*
 * Checks a name by its trimmed length and fires Success or the inherited Failed event.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;



using CodeControl;

public class CheckName : MyFsmStateAction
{

    public FsmString Name;


    public override void OnEnter()
    {
        if (string.IsNullOrEmpty(Name.Value))
        {
            Fsm.Event(Failed);
            return;
        }

        // The accepted trimmed length is 3 to 20 inclusive; for example "  ab " trims to 2 and
        // fails.
        if (Name.Value.Trim().Length < 3 || Name.Value.Trim().Length > 20)
        {
            Fsm.Event(Failed);
            return;
        }

        Fsm.Event(Success);
    }
}
