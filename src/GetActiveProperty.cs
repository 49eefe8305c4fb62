using HutongGames.PlayMaker;
using Models.ConfigModels;
using System;
using UnityEngine;


using HutongGames.PlayMaker;
using System;
using Extentions;
using CodeControl;
using Models;

public class GetActiveProperty : MyFsmStateAction
{

    public FsmGameObject TargetGameobject;
    public FsmBool IsActive;


    public override void OnEnter()
    {
        try
        {
            IsActive.Value = TargetGameobject.Value.gameObject.active;
           
        }
        catch (Exception e)
        {

        }
    }
}
