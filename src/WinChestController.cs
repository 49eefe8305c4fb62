/*
 * Drives the four win-chest slots shown by a PlayMaker FSM. It starts and opens chests through
 * PlayerService, updates the local player's chests and gems from the server reply, and pushes
 * per-slot arrays into the FSM's variables before sending WinChestsLoaded. Changes end in
 * MyReload, and Update makes the first push once ValueUtility reports Loaded. The static
 * ChestIdsStack, shared by all instances, holds ids whose open request is still pending.
 */
using UnityEngine;
using UnityEngine.UI;
using PlayMaker;
using System;
using System.Collections.Generic;
using System.Linq;

public class WinChestController : MonoBehaviour {

    public Transform WinchestParent;
    public GameObject WinChestFsm;
    public GameObject ChestOpening;
    public List<GameObject> MustDeactivated;
    public static List<int> ChestIdsStack = new List<int>();
    private bool winChestLoaded;
    public string NewWinchestIndexName = "NewWinchestNumber";

    public void OpenUp(int ChestId) {
        // The chest must be in CurrentWinChests or First throws. An id that is already pending
        // returns here, so a second tap cannot send a second open request.
        var chest = ValueUtility.Instance.GetPlayer.CurrentWinChests.First(t => t.WinChestModelId == ChestId);
        if (ChestIdsStack == null)
            ChestIdsStack = new List<int>();
        else if (ChestIdsStack.Count > 0 && ChestIdsStack.Any(t => t == ChestId))
            return;
        ChestIdsStack.Add(ChestId);
        // The opening sequence starts before the server replies; a null reply only frees the id.
        ValueUtility.Instance.StartChestOpening(ChestOpening, chest.Chest.Chest.ChestType);
        PlayerService.OpenChest(ChestId, ValueUtility.Instance.GetPlayer.PlayerId, 23, res => {
            if (res == null) {
                ChestIdsStack.Remove(ChestId);
                return;
            }
            OblanixLocalNotif.CancelChestNotif(ChestId);
            if (chest.TimeRemaining > 0 && chest.Started) {
                // A started chest costs 6 gems per remaining hour, truncated: 90 minutes left
                // gives 6 × 1.5 = 9 gems, and 50 minutes gives 5.
                var gemNeeds = (int)(6d * (TimeSpan.FromTicks(chest.TimeRemaining).TotalSeconds / 3600d));
                ValueUtility.Instance.GetPlayer.Gems -= gemNeeds;
            } else {
                if (chest.Started == false) {
                    // An unstarted chest costs 6 gems per hour of its full Duration, so 3 hours
                    // gives 18. A started chest with no time left costs nothing.
                    var gemNeeds = (int)(6f * chest.Duration);
                    ValueUtility.Instance.GetPlayer.Gems -= gemNeeds;
                }
            }

            chest.Chest = res.Item1;
            ValueUtility.Instance.OpenChestInClient(res.Item2);
            ValueUtility.Instance.GetPlayer.OpenedWinChestCount++;
            ValueUtility.Instance.OpenChest(ChestOpening, res.Item1);
            ValueUtility.Instance.GetPlayer.CurrentWinChests.RemoveAll(t => t.WinChestModelId == ChestId);
            MyReload();
            ChestIdsStack.Remove(ChestId);
        });
    }

    /// <summary>
    /// Does nothing without WinchestParent. Otherwise it destroys EmptyWinchest children, hides the
    /// MustDeactivated objects and pushes the chests, or an empty list, so every slot is rebuilt.
    /// </summary>
    public void MyReload() {
        if (WinchestParent != null) {
            var prevEmptyWinchest = WinchestParent.GetComponentsInChildren<EmptyWinchest>();
            if (prevEmptyWinchest != null && prevEmptyWinchest.Length > 0) {
                foreach (var item in prevEmptyWinchest) {
                    Destroy(item.gameObject);
                }
            }
            if (MustDeactivated != null && MustDeactivated.Count > 0) {
                foreach (var item in MustDeactivated) {
                    item.gameObject.SetActive(false);
                }
            }

            if (ValueUtility.Instance.GetPlayer.CurrentWinChests != null && ValueUtility.Instance.GetPlayer.CurrentWinChests.Count > 0) {
                ChangeWinChestsValues(ValueUtility.Instance.GetPlayer.CurrentWinChests);
            } else {
                ChangeWinChestsValues(new List<WinChestModel>());
            }
        }
    }

    public void StartOpening(int ChestId) {
        PlayerService.StartWinChest(ChestId, res => {
            // A negative result leaves the chest unstarted and the view unchanged.
            if (res < 0)
                return;
            var winChest = ValueUtility.Instance.GetPlayer.CurrentWinChests.FirstOrDefault(t => t.WinChestModelId == ChestId);
            if (winChest != null) {
                winChest.Started = true;
                OblanixLocalNotif.SendChestNotif(ChestId, TimeSpan.FromHours(winChest.Duration), "صندوق جایزه در انتظار توست", "نبرد اساطیر");
            }
            MyReload();
        });
    }

    public void Reload() {

    }

    /// <summary>
    /// Builds one entry per slot, 0 to 3, in each of the name, id and condition arrays, so index i
    /// always describes the chest whose Order is i. Chests with other Order values are skipped, and
    /// for a duplicate Order the first in the list wins.
    /// </summary>
    public void ChangeWinChestsValues(List<WinChestModel> winChests) {
        var fsm = WinChestFsm.GetComponent<PlayMakerFSM>();
        List<int> lstWinChestConditions = new List<int>();
        List<int> lstWinChestNames = new List<int>();
        List<int> lstWinChestTimeRemainings = new List<int>();
        List<int> lstWinChestIds = new List<int>();

        for (int i = 0; i < 4; i++) {
            var isEmpty = true;
            foreach (var item in winChests) {
                if (i == item.Order) {
                    isEmpty = false;

                    // Wooden is forced to 0. Any other type becomes its numeric value minus one,
                    // so a type valued 3 gives 2.
                    lstWinChestNames.Add(((item.Chest.Chest.ChestType == ChestType.Wooden) ? 1 : (int)item.Chest.Chest.ChestType) - 1);
                    fsm.FsmVariables.GetFsmArray(StaticValue.WinChestNames).Values = lstWinChestNames.Select(IntToObject).ToArray();
                    lstWinChestIds.Add(item.WinChestModelId);
                    fsm.FsmVariables.GetFsmArray(StaticValue.WinChestIds).Values = lstWinChestIds.Select(IntToObject).ToArray();
                    // Conditions are 1 for not started, 2 for running with time left, 3 for
                    // started with none left, and -1 for an empty slot.
                    if (item.Started == false) {
                        lstWinChestConditions.Add(1);
                        fsm.FsmVariables.GetFsmArray(StaticValue.WinChestConditons).Values = lstWinChestConditions.Select(IntToObject).ToArray();
                    } else if (item.Started == true && item.TimeRemaining > 0) {
                        lstWinChestConditions.Add(2);
                        // Time remaining is a single int, not an array, so when several chests
                        // run, the last slot's seconds win. For example, 36,000,000,000 ticks
                        // gives 3600.
                        fsm.FsmVariables.GetFsmInt(StaticValue.WinChestTimeRemainings).Value = (int)TimeSpan.FromTicks(item.TimeRemaining).TotalSeconds;
                        fsm.FsmVariables.GetFsmArray(StaticValue.WinChestConditons).Values = lstWinChestConditions.Select(IntToObject).ToArray();
                    } else {
                        lstWinChestConditions.Add(3);
                        fsm.FsmVariables.GetFsmArray(StaticValue.WinChestConditons).Values = lstWinChestConditions.Select(IntToObject).ToArray();
                    }
                    break;
                }
            }
            if (isEmpty) {
                lstWinChestNames.Add(-2);
                fsm.FsmVariables.GetFsmArray(StaticValue.WinChestNames).Values = lstWinChestNames.Select(IntToObject).ToArray();
                lstWinChestTimeRemainings.Add((int)TimeSpan.FromTicks(-1).TotalSeconds);
                lstWinChestIds.Add(-1);
                fsm.FsmVariables.GetFsmArray(StaticValue.WinChestIds).Values = lstWinChestIds.Select(IntToObject).ToArray();
                lstWinChestConditions.Add(-1);
                fsm.FsmVariables.GetFsmArray(StaticValue.WinChestConditons).Values = lstWinChestConditions.Select(IntToObject).ToArray();
            }
        }
        SetIndexOfNewWinchest(fsm);
        fsm.SendEvent(StaticValue.WinChestsLoaded);
    }

    private void SetIndexOfNewWinchest(PlayMakerFSM fsm) {
        // The chest with the highest WinChestModelId counts as new, and its Order is stored. The
        // flag is cleared whether or not it was set.
        if (PomeloScript.Instance.ShowChestAnimation) {
            var max = ValueUtility.Instance.GetPlayer.CurrentWinChests.OrderBy(t => t.WinChestModelId).LastOrDefault();
            if (max != null) {
                fsm.FsmVariables.GetFsmInt(NewWinchestIndexName).Value = max.Order;
            } else {
                fsm.FsmVariables.GetFsmInt(NewWinchestIndexName).Value = -1;
            }
        }
        PomeloScript.Instance.ShowChestAnimation = false;
    }

    private static object IntToObject(int value) {
        return value;
    }

    void Update() {
        if (ValueUtility.Instance.Loaded && !winChestLoaded) {
            // The flag is set before the checks, so if the first chest has no chest data the push
            // is skipped and Update never retries it.
            winChestLoaded = true;
            if (ValueUtility.Instance.GetPlayer.CurrentWinChests != null && ValueUtility.Instance.GetPlayer.CurrentWinChests.Count > 0) {
                var first = ValueUtility.Instance.GetPlayer.CurrentWinChests.FirstOrDefault();
                if (first == null)
                    return;
                if (first.Chest.Chest == null)
                    return;
                ChangeWinChestsValues(ValueUtility.Instance.GetPlayer.CurrentWinChests);
            }
        }
    }
    
}
