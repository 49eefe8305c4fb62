using HutongGames.PlayMaker;
using System;
using System.Linq;
using UnityEngine;
using CodeControl;

public class GetLevelData : FsmStateAction
{
    [RequiredField]
    public FsmInt CLevel;
    [RequiredField]
    public FsmInt OLevel;

    public FsmInt OTotalExp;
    public FsmInt CTotalExp;
    public FsmInt CExp;
    public FsmInt OExp;

    public FsmInt OHp;
    public FsmInt ODamage;


    public FsmInt AddHp;
    public FsmInt AddDamage;

    public FsmEvent Success;
    public FsmEvent Failed;

    public override void OnEnter()
    {
        try
        {
            var result = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == OLevel.Value);
            if (result != null)
            {
                if (result.KingeTower != null)
                {
                    OTotalExp.Value = result.Total;
                    ODamage.Value = result.KingeTower.Damage;
                    OHp.Value = (int)result.KingeTower.Hitpoint;
                    OExp.Value = ValueUtility.Instance.GetPlayer.OldExperience;


                    var novin = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == CLevel.Value);
                    if (novin != null)
                    {
                        CTotalExp.Value = novin.Total;
                        CExp.Value = ValueUtility.Instance.GetPlayer.CurrentExperience;
                        if (novin.KingeTower != null)
                        {
                            AddDamage.Value = novin.KingeTower.Damage - result.KingeTower.Damage;
                            AddHp.Value = (int)novin.KingeTower.Hitpoint - (int)result.KingeTower.Hitpoint;
                        }

                    }

                    Fsm.Event(Success);
                }
                else
                {
                    Fsm.Event(Failed);
                }


            }
            else
            {
                Fsm.Event(Failed);
            }
        }
        catch (Exception e)
        {
            Fsm.Event(Failed);
        }

        base.OnEnter();
    }


}
