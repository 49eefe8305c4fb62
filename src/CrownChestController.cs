/*
 * Keeps a crown-chest display in step with the player's crown count. It adds crowns when a
 * game-finished win message arrives and asks the player service to open the chest. It pushes the
 * count and the remaining time into a PlayMaker FSM and a text label. The display is first filled
 * from Update once ValueUtility reports loaded data, and again after each successful open, with
 * counts shown clamped to 10.
 */
using CodeControl;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CrownChestController : MonoBehaviour
{
    /// <summary>
    /// Names of the FSM event and the two FSM int variables that SetData writes; they must match
    /// the names defined on the CrownChestFsm object's PlayMakerFSM.
    /// </summary>
    public string CrownChestLoad = "CrownChestLoad";
    public string CurrentCrown = "CountCrown";
    public string CrownChestTimeRemaining = "CrownChestTimeRemaining";
    public GameObject CrownChestFsm;
    public GameObject ChestOpening;
    public Text CountText;
    /// <summary>
    /// Lets Update call SetData a single time, on the first frame after loading completes.
    /// </summary>
    bool set =false;
    void Start()
    {
        // The same method reference is removed in OnDestroy, so the two calls must stay paired.
        Message.AddListener<WinMessage>(StaticValue.GameFinished, IncreaseCrown);
    }
    void OnDestroy()
    {
        Message.RemoveListener<WinMessage>(StaticValue.GameFinished, IncreaseCrown);
    }

    public void OpenUp()
    {
        ValueUtility.Instance.StartChestOpening(ChestOpening, ChestType.Crown);
        // The opening animation starts before the server replies. In the callback, the first entry
        // below 10 crowns becomes the player's new chest and the first entry at 10 or more is the
        // one shown opening.
        PlayerService.OpenCrownChest(ValueUtility.Instance.GetPlayer.PlayerId, (res) =>
        {
            if (res != null)
            {
                if (res.Item1 == null || res.Item2 == null)
                    return;
                var next = res.Item1.FirstOrDefault(t => t.CurrentCrown < 10);
                var open = res.Item1.FirstOrDefault(t => t.CurrentCrown>=10);
                ValueUtility.Instance.OpenChestInClient(res.Item2);
                ValueUtility.Instance.OpenChest(ChestOpening, open.Chest);
                ValueUtility.Instance.GetPlayer.CrownChest = next;
                SetData();
            }
        });
    }
    /// <summary>
    /// Adds the crowns from a win and clamps the total at 10, so 8 plus 3 gives 10, not 11;
    /// nothing is added while the player has no crown chest.
    /// </summary>
    public void IncreaseCrown(WinMessage win)
    {
        var fsm = CrownChestFsm.GetComponent<PlayMakerFSM>();
        var player = ValueUtility.Instance.GetPlayer;
        if (player.CrownChest == null)
            return;
        player.CrownChest.CurrentCrown += win.Crowns;
        player.CrownChest.CurrentCrown=player.CrownChest.CurrentCrown>10?10: player.CrownChest.CurrentCrown;
        fsm.FsmVariables.GetFsmInt(StaticValue.CountCrownAdd).Value = player.CrownChest.CurrentCrown;
        fsm.SendEvent(StaticValue.CrownChestIncreseCrownEvent);
    }

    void SetData()
    {
        if (ValueUtility.Instance.GetPlayer.CrownChest == null)
            return;
        var crown = ValueUtility.Instance.GetPlayer.CrownChest;
        var fsm = CrownChestFsm.GetComponent<PlayMakerFSM>();
        // Remaining time is stored in ticks and written as whole seconds only when positive, so
        // 1.5 seconds shows as 1, and zero or less leaves the FSM's previous value.
        if(System.TimeSpan.FromTicks(crown.TimeRemaining).TotalSeconds > .0d)
        fsm.FsmVariables.GetFsmInt(CrownChestTimeRemaining).Value = (int)TimeSpan.FromTicks(crown.TimeRemaining).TotalSeconds;

        fsm.FsmVariables.GetFsmInt(CurrentCrown).Value = crown.CurrentCrown>10?10: crown.CurrentCrown;
        // A count of 12 shows as "10 / 10 ".
        CountText.text = (crown.CurrentCrown > 10 ? 10 : crown.CurrentCrown) + " / 10 ";
        // The load event is sent after both variables are written, so the FSM reads the new
        // values.
        fsm.SendEvent(CrownChestLoad);
    }
    private void Update()
    {
        if (ValueUtility.Instance.Loaded && !set)
        {
            set = true;
            SetData();
        }
    }
}
