/*
 * Fires Success when StaticValue.IsUpgrade is set and Failed otherwise.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using CodeControl;

public class CheckUpgrade : MyFsmStateAction
{


    public override void OnEnter()
    {
        if (StaticValue.IsUpgrade)
        {
            Fsm.Event(Success);
        }
        else
        {
            Fsm.Event(Failed);
        }
    }
}
