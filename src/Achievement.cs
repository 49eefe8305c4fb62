/*
 * Reports an achievement level for the current player through AchievementService and turns the
 * reported outcome into a PlayMaker event. The callback's integer decides the event: zero or above
 * sends Successd, and below zero sends Failed, both on this action's own FSM. If the call throws,
 * the error is logged and Failed goes to the FSM on TargetFsm instead.
 */
using CodeControl;
using HutongGames.PlayMaker;
using UnityEngine;
using TooltipAttribute = HutongGames.PlayMaker.TooltipAttribute;

public class Achievement : FsmStateAction
{
    [RequiredField]
    [ObjectType(typeof (AchievementEnum))]
    public FsmEnum AchievementType;

    public FsmOwnerDefault TargetFsm;

    public FsmEvent Successd;
    public FsmEvent Failed;

    [Tooltip("Type Of FsmInt")]
    [RequiredField]
    public FsmInt Level;

    public Achievement()
    {
    }

    public override void OnEnter()
    {
        try
        {
            Debug.LogError("Achievement OnEnter");
            // The enum field is cast to AchievementEnum, the type ObjectType limits it to. Finish
            // runs as soon as this call returns, without waiting for the callback.
            AchievementService.SendAchievment(ValueUtility.Instance.GetPlayer.PlayerId,
                                                          (AchievementEnum) AchievementType.Value, Level.Value, (i) =>
                                                          {
                                                              if (i >= 0)
                                                              {
                                                                  Debug.LogError("Achievement Fsm.Event(Successd)");
                                                                  Fsm.Event(Successd);
                                                              }
                                                              else if (i < 0)
                                                              {
                                                                  Debug.LogError("Achievement Fsm.Event(Failed)");
                                                                  Fsm.Event(Failed);
                                                              }
                                                          });
        }
        catch (System.Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + Fsm.GameObject.name + " Stack Is : " +
                           e.StackTrace);
            // A failure caught here goes to the TargetFsm owner's FSM, not to Fsm as in the
            // callback.
            var targetFSM = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
            targetFSM.Fsm.Event(Failed);
        }

        Finish();
    }
}
