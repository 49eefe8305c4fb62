/*
 * Lets the player exchange season trophies for gems. Start displays the "GemAward" config value.
 * RestClick asks PlayerService for the reset, and on a positive reply it adds the gems, takes
 * 15000 off the season total, moves the player to the bottom of the local score list, and sends
 * "Reload" and a PlayMaker event.
 */
using System;
using System.Linq;
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ResetTrophyPopupController : MonoBehaviour
{
    public PlayMakerFSM Target;
    public string EventName = "Success";
    public Text AwardText;

    void Start()
    {
        if (AwardText != null)
        {
            // The award text comes from the config row named "GemAward". Without that row the text
            // keeps its editor value.
            var gemAward = ValueUtility.Instance.Config.StaticValues.FirstOrDefault(t => t.Name == "GemAward");
            if (gemAward != null)
            {
                AwardText.text = gemAward.Value;
            }
        }
    }

    public void RestClick()
    {
        // Below 15000 season trophies nothing is sent to the service.
        if (ValueUtility.Instance.GetPlayer.SeasonTrophy >= 15000)
        {


            PlayerService.ResetSeasonTrophy(res =>
                {
                    // The reply is the number of gems granted. Zero or a negative value changes
                    // nothing.
                    if (res > 0)
                    {
                        ValueUtility.Instance.GetPlayer.Gems += res;
                        // PlayerChanged goes out before the trophy and rank changes below, so its
                        // listeners see the new gem count with the old season total.
                        CodeControl.Message.Send(StaticValue.PlayerChanged,
                                                 new PlayerChangeMessage { Player = ValueUtility.Instance.GetPlayer });
                        // The player's entry leaves TopPlayers, and in MyScore it takes one past
                        // the highest rank: with ranks up to 50 it becomes 51.
                        ValueUtility.Instance.TopPlayers.RemoveAll(t => t.PlayerId == ValueUtility.Instance.GetPlayer.PlayerId);
                        int lastRank = ValueUtility.Instance.MyScore.Max(t => t.Rank);
                        var me = ValueUtility.Instance.MyScore.FirstOrDefault(
                            t => t.PlayerId == ValueUtility.Instance.GetPlayer.PlayerId);
                        if (me != null)
                        {
                            me.Rank = lastRank + 1;
                            // Only 15000 is removed, so any excess carries over: 16200 leaves
                            // 1200.
                            me.SeasonTrophy -= 15000;
                        }
                        ValueUtility.Instance.GetPlayer.SeasonTrophy -= 15000;
                        CodeControl.Message.Send("Reload");

                        // Target is optional. EventName defaults to "Success" and can be changed
                        // in the inspector.
                        if (Target != null)
                        {
                            Target.SendEvent(EventName);
                        }

                    }
                });
        }
    }
}
