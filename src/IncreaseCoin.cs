/*
 * Asks PlayerService to add CoinCount coins and applies the change locally when the callback
 * reports a non-negative value. It also keeps a daily counter in the player's ExtraSettings. A new
 * day, or no settings at all, starts a fresh record dated now with a count of 1. Within the same
 * day, the count goes up by one. After updating the coins it broadcasts PlayerChanged and fires
 * Success; otherwise it fires Failed.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using CodeControl;

public class IncreaseCoin : MyFsmStateAction
{
    public FsmInt CoinCount;




    public override void OnEnter()
    {
        try
        {
            PlayerService.IncreaseCoin(CoinCount.Value, coin =>
            {
                if (coin >= 0)
                {
                    var setting = ValueUtility.Instance.GetPlayer.ExtraSettings;
                    if (setting != null)
                    {
                        // The elapsed time is measured from SeenDate, so the day boundary is a
                        // full 24 hours and not the calendar date; e.g. seen 20 hours ago with
                        // count 2 gives count 3 and the same SeenDate.
                        var elapsed = ValueUtility.Instance.TimeNow - setting.SeenDate;

                        if (elapsed.TotalDays >= 1)
                        {
                            ValueUtility.Instance.GetPlayer.ExtraSettings = new ExtraSetting()
                            { SeenDate = ValueUtility.Instance.TimeNow, VidsGetCoinCount = 1 };
                        }
                        else
                        {
                            setting.VidsGetCoinCount++;
                            ValueUtility.Instance.GetPlayer.ExtraSettings = setting;
                        }

                    }
                    else
                    {
                        ValueUtility.Instance.GetPlayer.ExtraSettings = new ExtraSetting() { SeenDate = ValueUtility.Instance.TimeNow, VidsGetCoinCount = 1 }; ;
                    }

                    // The local balance grows by the requested CoinCount; the callback value is
                    // only used to decide success.
                    ValueUtility.Instance.GetPlayer.Coins += CoinCount.Value;
                    Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });
                    Fsm.Event(Success);
                }
                else
                {
                    Fsm.Event(Failed);
                }
            });

        }
        catch (Exception e)
        {
            Fsm.Event(Failed);
        }
        // Finish runs right after the request is started, without waiting for the callback; the
        // Success and Failed events are raised from inside the callback.
        base.Finish();
    }
}
