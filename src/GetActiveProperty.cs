/*
 * Copies whether the target GameObject is active into IsActive.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;


using CodeControl;

public class GetActiveProperty : MyFsmStateAction
{

    public FsmGameObject TargetGameobject;
    public FsmBool IsActive;


    public override void OnEnter()
    {
        try
        {
            // On an exception, IsActive keeps its old value and no event fires.
            IsActive.Value = TargetGameobject.Value.gameObject.active;
           
        }
        catch (Exception e)
        {

        }
    }
}
