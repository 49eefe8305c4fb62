/*
 * Fills a win-chest detail panel for one chest the player currently holds. The chest is looked up
 * by model id; if none matches, the method stops with only ChestID stored. A PlayMaker FSM
 * receives a countdown in whole seconds, taken from either the remaining ticks or the full
 * duration. When countDown is off, a fixed hours-minutes-seconds label is shown instead. Reward
 * ranges then come from the arena config for the chest's arena level and type, and the distance
 * bounds are also pushed into the GoMapManager singleton.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Linq;

public class SetWinChestDataController : MonoBehaviour
{
    public Text GoldCount;
    public Text CommonCount;
    public Text RareCount;
    public Text Distance;
    public Text Duration;
    public PlayMakerFSM TimeRemainingFsm;
    public bool UseGemToOpen;
	public RtlText ChestName;

    public string TimeRemainingVarName = "TimeRemaining";

    [HideInInspector]
    public int ChestID;
	public bool countDown = true;

    public void SetDetail(int chestId)
    {
		ChestID = chestId;
        
        // Matches on WinChestModelId, so the first chest with that model id wins if several share
        // it.
        var chest = ValueUtility.Instance.GetPlayer.CurrentWinChests.FirstOrDefault(t => t.WinChestModelId == chestId);
        if (chest == null) return;
        
		if (TimeRemainingFsm != null && countDown)
		{
			if (countDown & !UseGemToOpen)
			{
				// TimeRemaining is in ticks (10,000,000 per second), so 36,000,000,000 ticks seeds
				// 3600; the int cast drops any fractional second.
				TimeRemainingFsm.FsmVariables.GetFsmInt(TimeRemainingVarName).Value = (int)TimeSpan.FromTicks(chest.TimeRemaining).TotalSeconds;
			}
			else
			{
				// Opening with gems shows the full duration rather than what is left, so 2 hours
				// seeds 7200.
				TimeRemainingFsm.FsmVariables.GetFsmInt(TimeRemainingVarName).Value = (int)TimeSpan.FromHours(chest.Duration).TotalSeconds;
			}
		}

        if (!countDown)
        {
            // Duration is in hours; 1.5 gives 01 : 30 : 00 and 25 gives 25 : 00 : 00.
            var ts = TimeSpan.FromHours(chest.Duration);

            if(Duration != null)
            {
                Duration.text = string.Format("{0:D2}", (int)ts.TotalHours) + " : " + 
                    string.Format("{0:D2}", ts.Minutes) + " : " + 
                    string.Format("{0:D2}", ts.Seconds);
            }
            else
            {
                Debug.LogError("Duration  Rerence is not set");
            }
        }

		if (ChestName != null)
		{
			ChestName.text = ValueUtility.Instance.PersianCardName(chest.Chest.Chest.ChestType + "_ch");
		}

        // If no arena config has this level, every reward and distance label keeps its previous
        // text.
        var arenaConfig = ValueUtility.Instance.Config.ArenaConfig.FirstOrDefault(t => t.Level == chest.Chest.Chest.ArenaLevel);
        if (arenaConfig != null)
        {
            var config = arenaConfig.BattleChestConfigs.FirstOrDefault(t => t.ChestType == chest.Chest.Chest.ChestType);
            // Returning here also leaves all reward labels and the map distance bounds untouched.
            if (config == null) return;
            if (GoldCount != null)
            {
                GoldCount.text = config.GoldFrom + "-" + config.GoldTo;
            }
            if (CommonCount != null)
            {
                CommonCount.text = config.CommonCards + "-" + config.CommonCards;
            }
            if (RareCount != null)
            {
                RareCount.text = config.RareGuaranteed + "-" + config.RareGuaranteed;
            }
            if (Distance != null)
            {
                // These bounds are only written when a Distance label is assigned, so panels
                // without one never change the map manager.
                GoMapManager.Instance.ChestMinDistance = config.DistanceFrom;
                GoMapManager.Instance.ChestMaxDistance = config.DistanceTo;
                // Decimal division keeps the fraction, and "0.#" keeps one digit at most: 1500
                // shows "1.5" and 2000 shows "2".
                Distance.text = ((decimal)config.DistanceFrom / 1000).ToString("0.#") + " - " + ((decimal)config.DistanceTo / 1000).ToString("0.#");
            }
        }
    }
}
