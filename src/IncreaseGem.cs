/*
 * Asks PlayerService to add GemCount gems and, on a non-negative callback value, adds them to the
 * local player, broadcasts PlayerChanged and fires Success.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;
using CodeControl;

public class IncreaseGem : MyFsmStateAction
{
    public FsmInt GemCount;

    public override void OnEnter()
    {
        try
        {
            PlayerService.IncreaseGem(GemCount.Value, gem =>
            {
                if (gem >= 0)
                {
                    // The amount added is the requested GemCount, not the value passed to the
                    // callback.
                    ValueUtility.Instance.GetPlayer.Gems += GemCount.Value;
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
            // Failed fires here only if starting the request throws; a negative callback value
            // fires Failed inside the callback instead.
            Fsm.Event(Failed);
        }

        base.OnEnter();
    }
}
