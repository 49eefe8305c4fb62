/*
 * Counts SecondsRemainig down once per elapsed second and writes the time left into a UI Text.
 * OnEnter resolves the Text and a target PlayMakerFSM. OnUpdate then drives Update every frame.
 * When the count has reached zero, the EndTimeEventName event ("EndTime" by default) is sent once
 * to the target FSM. The ShowHours, ShowMinutes and ShowSeconds flags choose which parts appear.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

using UnityEngine.UI;

public class FillTimer : FsmStateAction
{
    public FsmOwnerDefault TimeText;

    [RequiredField]
    public FsmString EndTimeEventName = "EndTime";
    [RequiredField]
    public FsmInt SecondsRemainig;

    public FsmBool ShowSeconds;
    public FsmBool ShowMinutes;
    public FsmBool ShowHours;
    public FsmOwnerDefault FsmTarget;

    /// <summary>
    /// Frame time accumulated since the last tick; a tick happens once it exceeds 1 second.
    /// </summary>
    private float delta;
    /// <summary>
    /// Keeps the end event from being sent again on every frame while the count stays at zero.
    /// </summary>
    private bool eventSended = false;
    private PlayMakerFSM targetFsm;

    private Text timeText;

    public override void OnEnter()
    {
        targetFsm = Fsm.GetOwnerDefaultTarget(FsmTarget).GetComponent<PlayMakerFSM>();
        timeText = Fsm.GetOwnerDefaultTarget(TimeText).GetComponent<Text>();
        eventSended = false;
        base.OnEnter();
    }

    public override void OnUpdate()
    {
        Update();

        base.OnUpdate();
    }

    private void Update()
    {
        try
        {
            delta += Time.deltaTime;

            if (delta > 1)
            {
                // At zero, delta is not reset, so this branch is checked every frame, and
                // eventSended allows only one send.
                if (SecondsRemainig.Value <= 0 && !eventSended)
                {
                    targetFsm.SendEvent(EndTimeEventName.Value);

                    eventSended = true;
                }
                else if (SecondsRemainig.Value > 0)
                {
                    eventSended = false;

                    delta = 0;
                    // The value is decremented before it is formatted, so the text shows the
                    // seconds left after this tick.
                    SecondsRemainig.Value--;

                    // For example, 3725 s with all flags on gives "01 : 02 : 05"; TimeSpan.Hours
                    // is only the hour part, so whole days are not shown.
                    var time = TimeSpan.FromSeconds(SecondsRemainig.Value);

                    var result = string.Empty;

                    if (ShowHours.Value)
                    {
                        result += string.Format("{0:D2}", time.Hours);


                    }

                    if (ShowMinutes.Value)
                    {
                        // Each later part starts with " : ", so with ShowHours off the text begins
                        // with that separator.
                        result += string.Format(" : {0:D2}", time.Minutes);
                    }

                    if (ShowSeconds.Value)
                    {
                        result += string.Format(" : {0:D2}", time.Seconds);
                    }



                    timeText.text = result;
                }
            }
        }
        catch (Exception)
        {
        }
    }
}
