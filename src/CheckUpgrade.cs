using HutongGames.PlayMaker;
using Models.ConfigModels;
using UnityEngine;



using HutongGames.PlayMaker;
using Extentions;
using CodeControl;
using Models;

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
