/*
 * Reads one player field, chosen by the PlayerDetail enum, into Result as an int and into
 * StringResult as text. Most fields come straight from ValueUtility.Instance.GetPlayer. TotalExp
 * comes from the experience config for the player's current level. Success fires after the switch.
 * Faield fires on any exception, including a missing player or an unlisted enum value.
 */
using HutongGames.PlayMaker;
using System;
using System.Linq;
using UnityEngine;
using CodeControl;

public class GetPlayerDetail : FsmStateAction
{
    [ObjectType(typeof(PlayerDetail))]
    public FsmEnum DetailName;
    public FsmInt Result;
    public FsmString StringResult;
    public FsmEvent Success;
    public FsmEvent Faield;

    public override void OnEnter()
    {
        try
        {
            // FsmEnum.Value is cast to PlayerDetail; each case writes both outputs except where
            // noted.
            switch ((PlayerDetail)DetailName.Value)
            {
                case PlayerDetail.Trophy:
                    Result.Value = ValueUtility.Instance.GetPlayer.Trophy;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.Trophy.ToString();
                    break;
                case PlayerDetail.Wins:
                    Result.Value = ValueUtility.Instance.GetPlayer.Wins;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.Wins.ToString();
                    break;
                case PlayerDetail.Level:
                    Result.Value = ValueUtility.Instance.GetPlayer.Level;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.Level.ToString();
                    break;
                case PlayerDetail.ArenaLevel:
                    Result.Value = ValueUtility.Instance.GetPlayer.ArenaLevel;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.ArenaLevel.ToString();
                    break;
                case PlayerDetail.Id:
                    // PlayerId is assigned to an FsmInt here, the same as the other numeric
                    // fields.
                    Result.Value = ValueUtility.Instance.GetPlayer.PlayerId;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.PlayerId.ToString();
                    break;
                case PlayerDetail.Coin:
                    Result.Value = ValueUtility.Instance.GetPlayer.Coins;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.Coins.ToString();
                    break;
                case PlayerDetail.Gem:
                    Result.Value = ValueUtility.Instance.GetPlayer.Gems;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.Gems.ToString();
                    break;
                case PlayerDetail.Exp:
                    Result.Value = ValueUtility.Instance.GetPlayer.CurrentExperience;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.CurrentExperience.ToString();
                    break;
                // Name and ClanName set only StringResult, and Result keeps whatever value it had.
                case PlayerDetail.Name:
                    StringResult.Value = ValueUtility.Instance.GetPlayer.Name;
                    break;
                case PlayerDetail.ClanName:
                    StringResult.Value = ValueUtility.Instance.GetPlayer.ClanName;
                    break;
                case PlayerDetail.WinchestCount:
                    Result.Value = ValueUtility.Instance.GetPlayer.OpenedWinChestCount;
                    StringResult.Value = ValueUtility.Instance.GetPlayer.OpenedWinChestCount.ToString();
                    break;
                // The config is matched on the player's current Level; if none matches, both
                // outputs keep their old values and Success still fires.
                case PlayerDetail.TotalExp:
                    var levelConfig = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == ValueUtility.Instance.GetPlayer.Level);
                    if (levelConfig != null)
                    {
                        Result.Value = levelConfig.Total;
                        StringResult.Value = levelConfig.Total.ToString();
                    }

                    break;
                default:
                    // Any value without a case throws here, and the catch turns that into Faield.
                    throw new ArgumentOutOfRangeException();
            }

            Fsm.Event(Success);
        }
        catch (Exception ex)
        {
            Fsm.Event(Faield);
        }

        base.OnEnter();
    }
}
