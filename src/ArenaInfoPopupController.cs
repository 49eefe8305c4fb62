/*
 * Fills an arena information popup from an ArenaModel: request and donate counts, victory gold,
 * the total card count of each chest type, and the arena name. Start subscribes to ArenaMessage,
 * and each message replaces Model and redraws. OnDestroy removes that listener.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ArenaInfoPopupController : ObjectController<ArenaModel>
{

    public Text CommonRequestCount;
    public Text RareRequestCount;
    public Text CommonDonateCount;
    public Text RareDonateCount;
    public Text VictoryGold;
    public Text FreeCardCount;
    public Text SilverCardCount;
    public Text GoldCardCount;
    public Text CrownCardCount;
    public Text MagicalCardCount;
    public Text GiantCardCount;
    public Text SuperMajicalCardCount;
    public Text ArenaName;

    public override ArenaModel Model { get; set; }

    /// <summary>
    /// Model must be set before this runs. Every Text field and the name's PersianTextScript
    /// component must be assigned.
    /// </summary>
    public override void SetDetail()
    {
        CommonDonateCount.text = Model.CommomDonateCount.ToString();
        CommonRequestCount.text = Model.CommonRequestCount.ToString();
        RareDonateCount.text = Model.RareDonateCount.ToString();
        RareRequestCount.text = Model.RareRequestCount.ToString();
        VictoryGold.text = Model.VictoryGold.ToString();

        // First throws InvalidOperationException if BattleChestConfigs has no entry of a given
        // chest type, so each of the seven types must be present.
        GoldCardCount.text = Model.BattleChestConfigs.First(t => t.ChestType == ChestType.Gold).TotalCards.ToString();
        SilverCardCount.text = Model.BattleChestConfigs.First(t => t.ChestType == ChestType.Silver).TotalCards.ToString();
        FreeCardCount.text = Model.BattleChestConfigs.First(t => t.ChestType == ChestType.Free).TotalCards.ToString();
        GiantCardCount.text = Model.BattleChestConfigs.First(t => t.ChestType == ChestType.Giant).TotalCards.ToString();
        MagicalCardCount.text = Model.BattleChestConfigs.First(t => t.ChestType == ChestType.Magical).TotalCards.ToString();
        SuperMajicalCardCount.text = Model.BattleChestConfigs.First(t => t.ChestType == ChestType.SuperMagical).TotalCards.ToString();
        CrownCardCount.text = Model.BattleChestConfigs.First(t => t.ChestType == ChestType.Crown).TotalCards.ToString();

        // One fixed substring of the name is replaced with another before it is passed to the text
        // script.
        ArenaName.GetComponent<PersianTextScript>().SetText(Model.Name.Replace("بیستون", "نوروز"), false);
    }

    void OnDestroy()
    {
        // The same method is removed that Start added, so messages stop reaching this destroyed
        // popup.
        CodeControl.Message.RemoveListener<ArenaMessage>(StaticValue.ArenaMessage,ArenaMessage);

    }

    void ArenaMessage(ArenaMessage msg)
    {
        Model = msg.Arena;
        SetDetail();
    }

    void Start()
    {
        CodeControl.Message.AddListener<ArenaMessage>(StaticValue.ArenaMessage, ArenaMessage);
    }

}
