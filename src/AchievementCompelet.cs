/*
 * Completes an achievement for the current player, then applies its experience and gem rewards to
 * the local player model. A negative callback result sends Failed to the TargetFsm FSM. On a
 * positive one, the achievement is looked up in the player's list, and its rewards are copied into
 * Exp and Gem. The player's gems, experience and level are updated, a PlayerChanged message
 * carries the player, and Successd is sent on this action's own FSM. A result of zero sends no
 * event, and the action ends with base.OnEnter instead of Finish.
 */
using System.Linq;
using CodeControl;
using HutongGames.PlayMaker;
using UnityEngine;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

public class AchievementCompelet : FsmStateAction
{
    [RequiredField]
    public FsmInt AchievementId;

    public FsmOwnerDefault TargetFsm;

    public FsmEvent Successd;
    public FsmEvent Failed;

    [Tooltip("Type Of FsmInt")]
    public FsmInt Exp = 0;

    [Tooltip("Type Of FsmInt")]
    public FsmInt Gem = 0;

    [Tooltip("Type Of FsmInt")]
    public FsmInt ExpNeedForNextLevel = 0;

    public FsmInt TotalExp = 0;

    public AchievementCompelet()
    {
    }

    public override void OnEnter()
    {
        try
        {
            AchievementService.Complete(ValueUtility.Instance.GetPlayer.PlayerId, AchievementId.Value, i =>
            {
                var targetFSM = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
                if (i < 0)
                {
                    targetFSM.Fsm.Event(Failed);
                }
                else if (i > 0)
                {
                    // Matches on AchievementsModelId; an id missing from the player's list sends
                    // Failed to the target FSM.
                    var achievement =
                        ValueUtility.Instance.GetPlayer.Achievements.FirstOrDefault(
                            t => (t.AchievementsModelId == AchievementId.Value));
                    if (achievement != null)
                    {
                        Exp.Value = achievement.Config.Experience;
                        Gem.Value = achievement.Config.Gem;
                        var newExp = ValueUtility.Instance.GetPlayer.CurrentExperience + achievement.Config.Experience;
                        ValueUtility.Instance.GetPlayer.Gems += achievement.Config.Gem;
                        // With no experience config for the current level (the top level), the
                        // experience is kept and no level is gained.
                        var config = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(
                            t => t.Level == ValueUtility.Instance.GetPlayer.Level);
                        // TotalExp reports the total for the level held before any level-up, or 0
                        // when that level has no config.
                        TotalExp.Value = config == null ? 0 : config.Total;
                        if (config != null && newExp >= config.Total)
                        {
                            // At most one level is gained per completion. Example: at level 3 with
                            // a total of 100, CurrentExperience 80 plus an achievement worth 50
                            // gives 130, which becomes 30 at level 4. ExpNeedForNextLevel then
                            // takes level 4's total, and keeps its old value if level 4 has no
                            // config.
                            newExp -= config.Total;
                            ValueUtility.Instance.GetPlayer.Level = ValueUtility.Instance.GetPlayer.Level + 1;
                            config = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(
                                t => t.Level == ValueUtility.Instance.GetPlayer.Level);
                            if (config != null)
                            {
                                ExpNeedForNextLevel.Value = config.Total;
                            }
                        }

                        ValueUtility.Instance.GetPlayer.CurrentExperience = newExp;
                        // Sent after level and experience are stored, so listeners read the
                        // updated player.
                        CodeControl.Message.Send(StaticValue.PlayerChanged,
                                                 new PlayerChangeMessage
                                                 {
                                                     Player = ValueUtility.Instance.GetPlayer
                                                 });
                        Fsm.Event(Successd);
                    }
                    else
                    {
                        targetFSM.Fsm.Event(Failed);
                    }
                }
            });
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + Fsm.GameObject.name + " Stack Is : " +
                           e.StackTrace);
            var targetFSM = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
            targetFSM.Fsm.Event(Failed);
        }

        base.OnEnter();
    }
}
