/*
 * Chooses which video ad provider event to send, after enforcing a daily cap on video views stored
 * in the player's ExtraSettings. A missing setting, or one seen a full day or more ago, is
 * replaced with a fresh one whose count starts at 1. Within the day, reaching the player's
 * DailyVideoAdsViews sends EventDontShow and stops before any provider is chosen.
 */
using HutongGames.PlayMaker;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;
using UnityEngine;



[ActionCategory("Video Provider Utills")]
[Tooltip("implemented to detect the video ads provider")]
public class DetectVideoProvider : FsmStateAction {

    [Tooltip("Video provider detection events")]
    public FsmEvent EventFyber;

    [Tooltip("Video provider detection events")]
    public FsmEvent EventTapjoy;

    [Tooltip("Video provider detection events")]
    public FsmEvent EventTapsell;

    [Tooltip("Video provider detection events")]
    public FsmEvent EventDontShow;

    public override void OnEnter()
    {
        var setting = ValueUtility.Instance.GetPlayer.ExtraSettings;
        if (setting != null)
        {
            
                // The window is elapsed time, not the calendar. Seen at 20:00 and checked at 10:00
                // the next day is 14 hours, or 0.58 days, so no reset happens.
                if ((ValueUtility.Instance.TimeNow - setting.SeenDate).TotalDays >= 1)
                {
                    ValueUtility.Instance.GetPlayer.ExtraSettings = new ExtraSetting()
                    {
                        SeenDate = ValueUtility.Instance.TimeNow,
                                VidsGetCoinCount = 1
                    };
                }
                else if (setting.VidsGetCoinCount >= ValueUtility.Instance.GetPlayer.DailyVideoAdsViews)
                {

                    Fsm.Event(EventDontShow);
                    Finish();
                    return;
                }
            
        }
        else
        {
            ValueUtility.Instance.GetPlayer.ExtraSettings = new ExtraSetting()
            {
                SeenDate = ValueUtility.Instance.TimeNow,
                VidsGetCoinCount = 1
            };
        }

        // An unknown provider sends no event and only finishes.
        switch (ValueUtility.Instance.Config.VideoAdsProvider){
            case VidAdsProviders.Fyber:
                Fsm.Event(EventFyber);
                break;
            case VidAdsProviders.Tapjoy:
                Fsm.Event(EventTapjoy);
                break;
            case VidAdsProviders.Tapsell:
                Fsm.Event(EventTapsell);
                break;
            default:
                Finish();
                break;
        }
        Finish();
    }
}
