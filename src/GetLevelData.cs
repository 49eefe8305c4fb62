/*
 * Fills level-up display values by looking up the experience configs for OLevel and CLevel. It
 * reports the old and new total experience, the old tower damage and hitpoints, and the player's
 * old and current experience. It also reports how much tower damage and HP the new level adds.
 * Failed fires when the old level has no config or tower, or on an exception.
 */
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
            // FirstOrDefault takes the first config whose Level matches; it yields null if none
            // does, and that case takes the Failed branch below.
            var oldLevelConfig = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == OLevel.Value);
            if (oldLevelConfig != null)
            {
                if (oldLevelConfig.KingeTower != null)
                {
                    OTotalExp.Value = oldLevelConfig.Total;
                    ODamage.Value = oldLevelConfig.KingeTower.Damage;
                    OHp.Value = (int)oldLevelConfig.KingeTower.Hitpoint;
                    OExp.Value = ValueUtility.Instance.GetPlayer.OldExperience;


                    var newLevelConfig = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == CLevel.Value);
                    // A missing config for the new level still reaches Success, and CTotalExp,
                    // CExp, AddDamage and AddHp then keep their previous values.
                    if (newLevelConfig != null)
                    {
                        CTotalExp.Value = newLevelConfig.Total;
                        CExp.Value = ValueUtility.Instance.GetPlayer.CurrentExperience;
                        if (newLevelConfig.KingeTower != null)
                        {
                            // For example, a damage of 100 at the old level and 110 at the new
                            // level gives AddDamage 10.
                            AddDamage.Value = newLevelConfig.KingeTower.Damage - oldLevelConfig.KingeTower.Damage;
                            // Each hitpoint value is cast to int before the subtraction, so 1200.4
                            // and 1000.7 give 1200 − 1000 = 200.
                            AddHp.Value = (int)newLevelConfig.KingeTower.Hitpoint - (int)oldLevelConfig.KingeTower.Hitpoint;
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
