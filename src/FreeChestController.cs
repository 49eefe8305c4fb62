/*
 * Runs free chest timers. OpenUp opens one chest through PlayerService; once player data is
 * loaded, Update calls SetOffline once to seed timers from cached data. Both paths build two
 * lists, one with seconds remaining per chest and one with chest ids. They add a second time when
 * only one timer exists, write both into a PlayMaker FSM's arrays and send the loaded event.
 * OpenUp also cancels that chest's notification and plays the opening view. SetOffline schedules a
 * local notification for the chest with the least time left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using HutongGames.PlayMaker;
using UnityEngine;

public class FreeChestController:MonoBehaviour {
    public GameObject FreeChestFsm;
    public GameObject ChestOpening;
    
    /// <summary>
    /// The opening view starts before the server call. If the reply is null, the callback returns
    /// and does nothing more.
    /// </summary>
    public void OpenUp(int ChestId)
    {
        ValueUtility.Instance.StartChestOpening(ChestOpening,ChestType.Free);
        PlayerService.OpenFreeChest(ChestId, ValueUtility.Instance.GetPlayer.PlayerId,
                                    free =>
                                    {
                                        if (free == null)
                                            return;
                                        NotificationManager.Cancel(ChestId);
                                        ChestOpening.SetActive(true);
                                        ChestOpening.transform.SetAsLastSibling();
                                        // First throws if the reply's chest list no longer holds
                                        // ChestId.
                                        var selectedChest = free.Item1.First(t => t.FreeChestModelId == ChestId);
                                        ValueUtility.Instance.OpenChestInClient(free.Item2);
                                        ValueUtility.Instance.OpenChest(ChestOpening,selectedChest.Chest);
                                        var triggertime = new List<int>();
                                        var triggerIds = new List<int>();
                                        free.Item1.Remove(selectedChest);
                                        // The remaining chests, sorted by time left with the
                                        // soonest first.
                                        var timeSort =
                                            free.Item1.Where(t => !(t.FreeChestModelId == ChestId)).OrderBy(t => t.TimeRemaining).ToList();
                                        foreach (var t in timeSort)
                                        {
                                            // GetTime is set to now on each chest only when
                                            // exactly two remain.
                                            if (timeSort.Count==2)t.GetTime = ValueUtility.Instance.TimeNow;
                                            // TimeRemaining is in ticks. For example,
                                            // 36,000,000,000 ticks becomes 3600 seconds.
                                            triggertime.Add(((int)TimeSpan.FromTicks(t.TimeRemaining).TotalSeconds));
                                            triggerIds.Add(t.FreeChestModelId);
                                        }
                                        // With a single timer, a second one is added: an hour
                                        // (3600 s) if the first is already due, otherwise three
                                        // times it, so 600 becomes 1800.
                                        if (triggertime.Count == 1)
                                        {
                                            var time = triggertime.First()<=0? 60*60:triggertime.First()*3;
                                            triggertime.Add(time);
                                        }
                                        PlayMakerFSM fsm = FreeChestFsm.GetComponent<PlayMakerFSM>();
                                        // Times are sorted ascending again here. After padding,
                                        // the time array has one more entry than the id array.
                                        fsm.FsmVariables.GetFsmArray(StaticValue.FreeChestTimeStart).Values =
                                            triggertime.OrderBy(t=>t).Select(IntToObject).ToArray();
                                        fsm.FsmVariables.GetFsmArray(StaticValue.FreeChestIdArray).Values =
                                            triggerIds.Select(IntToObject).ToArray();
                                        fsm.SendEvent(StaticValue.FreeChestsLoaded);
                                        // Refreshes the player once the reply has been applied to
                                        // the client.
                                        ValueUtility.Instance.UpdatePlayer();
                                    });
    }

    /// <summary>
    /// Seeds the FSM from the player's cached free chests without a server call. It returns at once
    /// when there are none.
    /// </summary>
    private void SetOffline()
    {
        if (ValueUtility.Instance.GetPlayer.FreeChests == null || ValueUtility.Instance.GetPlayer.FreeChests.Count==0)
                return;
        var freemodels = new FreeChestMessage();
        freemodels.FreeChests = ValueUtility.Instance.GetPlayer.FreeChests;
        freemodels.FreeChests = freemodels.FreeChests.OrderBy(t=>t.TimeRemaining).ToList();
        var triggertime = new List<int>();
        var triggerIds = new List<int>();
        foreach (var t in freemodels.FreeChests)
        {
            triggertime.Add(((int)TimeSpan.FromTicks(t.TimeRemaining).TotalSeconds));
            triggerIds.Add(t.FreeChestModelId);
        }
        if (triggertime.Count == 1)
        {
            var time = triggertime.First()<=0? 60*60:triggertime.First()*3;
            triggertime.Add(time);
        }

        // Picks the chest with the least time left. The notification is scheduled for its id after
        // that delay, with fixed title and body strings.
        var soonest = freemodels.FreeChests.OrderBy(t => t.TimeRemaining).FirstOrDefault();
        if(soonest!=null)OblanixLocalNotif.SendChestNotif(soonest.FreeChestModelId, TimeSpan.FromTicks(soonest.TimeRemaining), "صندوق رایگان در انتظار توست","نبرد اساطیر");
        
        PlayMakerFSM fsm = FreeChestFsm.GetComponent<PlayMakerFSM>();
        // Times are written in list order, which already runs from least to most time left before
        // padding.
        fsm.FsmVariables.GetFsmArray(StaticValue.FreeChestTimeStart).Values = triggertime.Select(t=>IntToObject(t)).ToArray();
        fsm.FsmVariables.GetFsmArray(StaticValue.FreeChestIdArray).Values = triggerIds.Select(t => IntToObject(t)).ToArray();
        fsm.SendEvent(StaticValue.FreeChestsLoaded);
    }

    /// <summary>
    /// Boxes the int so it fits the FSM array's object values.
    /// </summary>
    private object IntToObject(int value)
    {
        return value;
    }

    /// <summary>
    /// Makes Update run the offline setup only once, on the first frame ValueUtility reports
    /// Loaded.
    /// </summary>
    private bool IsSet;
    private void Update()
    {
        if (!IsSet&&ValueUtility.Instance.Loaded)
        {
            IsSet = true;
            if (ValueUtility.Instance.GetPlayer.FreeChests!=null&&ValueUtility.Instance.GetPlayer.FreeChests.Count>0)
            SetOffline();
        }
    }

}
