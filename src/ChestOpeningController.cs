/*
 * Reveals the contents of an opened chest or a bought package one item at a time, driven by a
 * PlayMaker FSM. SetData resets the counters, stores the cards and the gem and coin amounts, and
 * tells the FSM how many items to expect. It then fires the open event. Each GetNext call builds
 * the next card, or the gem or gold display, together with its stats panel. It places both objects
 * in the FSM variables and raises the ready event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using Random = UnityEngine.Random;

public class ChestOpeningController : MonoBehaviour
{
    /// <summary>
    /// The FSM is fetched lazily in both SetData and Start, so SetData works even if it runs before
    /// Start.
    /// </summary>
    PlayMakerFSM fSM;

    List<CardModel> _cards;

    int _cardscount;
    int _coin;
    int _gem;
    /// <summary>
    /// Index of the next item GetNext will reveal. Cards fill the indices 0 to Count-1, and the gem
    /// and gold displays take the indices after them.
    /// </summary>
    int _currentItemNumber;
    int switch_on;

    /// <summary>
    /// Names of the FSM variables and event used to pass each created object and to signal that it
    /// is ready. They are public so the inspector can change them.
    /// </summary>
    public string CurrentCard = "CurrentCard";
    public string CurrentStat = "CurrentStats";
    public string ReadyEvent = "IsReady";
    
    public void SetData(ChestModel chest, ClientPackageModel package)
    {
        if (fSM == null)
        {
            fSM = GetComponent<PlayMakerFSM>();
        }
        this._currentItemNumber = 0;
        _gem = 0;
        _coin = 0;
        if (chest != null)
        {
            _cards = chest.Cards;
            // The item count is the number of cards plus one each for a positive coin amount and a
            // positive gem amount. For example, 4 cards, 50 coins and 0 gems gives 5.
            _cardscount = chest.Cards.Count;

            _gem = chest.Gem;
            _coin = chest.Coins;


            if (chest.Coins > 0)
            {
                _cardscount++;
            }
            if (chest.Gem > 0)
            {
                _cardscount++;
            }

            fSM.FsmVariables.GetFsmInt(StaticValue.ChestCardListSize).Value = _cardscount;
            fSM.FsmVariables.GetFsmEnum(StaticValue.ChestNumber).Value = chest.Chest.ChestType;
            // Only the chest path announces a player change. The package path does not send this
            // message.
            Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });
            fSM.SendEvent(StaticValue.OpenChest);
        }
        else if (package != null)
        {

            // A package sets the chest number to ChestType.Package rather than a chest's own type.
            // When both arguments are null, only the counters are reset and no event is fired.
            _cards = package.Cards;
            _cardscount = package.Cards.Count;

            _gem = package.Package.Gems;
            _coin = package.Package.Coins;


            if (package.Package.Coins > 0)
            {
                _cardscount++;
            }
            if (package.Package.Gems > 0)
            {
                _cardscount++;
            }

            fSM.FsmVariables.GetFsmEnum(StaticValue.ChestNumber).Value = ChestType.Package;
            fSM.FsmVariables.GetFsmInt(StaticValue.ChestCardListSize).Value = _cardscount;
            fSM.SendEvent(StaticValue.OpenChest);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (fSM == null)
        {
            fSM = GetComponent<PlayMakerFSM>();
        }
    }



    void CreateCard(CardModel card)
    {
        // Builds the card view and its stats view from the same model, and raises the ready event
        // only after both FSM variables are set.
        GameObject cardObject =
            BaseController<CardModel>.InitializeObject<ChestCardController>(
        StaticValue.PrefAddressCardChest, card);
        this.fSM.FsmVariables.GetFsmGameObject(CurrentCard).Value = cardObject;
        GameObject cardStat =
            BaseController<CardModel>.InitializeObject<CardsStatsController>(
        StaticValue.PrefAddressCardStats, card);
        this.fSM.FsmVariables.GetFsmGameObject(CurrentStat).Value = cardStat;
        this.fSM.SendEvent(ReadyEvent);
    }

    void CreateCoinGem(int count, GemOrGold type)
    {
        switch (type)
        {
            // The gem and gold branches differ only in the total they read from the player, the
            // static flag and the stats prefab they use.
            case GemOrGold.Gem:
                GemAndGoldModel gemModel = new GemAndGoldModel()
                {
                    Count = count,
                    TotalCount = ValueUtility.Instance.GetPlayer.Gems,
                    Type = GemOrGold.Gem
                };
                // This static flag is set before the stats object is created. Being static, it is
                // shared by every instance and keeps the value from the last call.
                GemAndGoldStatsController.Gem = true;
                GameObject gemObject =
                    BaseController<GemAndGoldModel>.InitializeObject<GemAndGoldController>(
                StaticValue.PrefAddressGemGoldChest, gemModel);
                this.fSM.FsmVariables.GetFsmGameObject(CurrentCard).Value = gemObject;
                GameObject gemStat =
                    BaseController<GemAndGoldModel>.InitializeObject<GemAndGoldStatsController>(
                StaticValue.PrefAddressGemStats, gemModel);
                this.fSM.FsmVariables.GetFsmGameObject(CurrentStat).Value = gemStat;
                this.fSM.SendEvent(ReadyEvent);
                break;
            case GemOrGold.Gold:
                GemAndGoldModel goldModel = new GemAndGoldModel()
                {
                    Count = count,
                    TotalCount = ValueUtility.Instance.GetPlayer.Coins,
                    Type = GemOrGold.Gold
                };
                GemAndGoldStatsController.Gem = false;
                GameObject goldObject =
                    BaseController<GemAndGoldModel>.InitializeObject<GemAndGoldController>(
                StaticValue.PrefAddressGemGoldChest, goldModel);
                this.fSM.FsmVariables.GetFsmGameObject(CurrentCard).Value = goldObject;
                GameObject goldStat = BaseController<GemAndGoldModel>.InitializeObject<GemAndGoldStatsController>(StaticValue.PrefAddressGoldStats, goldModel);
                this.fSM.FsmVariables.GetFsmGameObject(CurrentStat).Value = goldStat;
                this.fSM.SendEvent(ReadyEvent);
                break;
        }

    }

    /// <summary>
    /// Worked order with 3 cards: calls 0 to 2 show the cards. With gems 5 and coins 10, call 3
    /// shows the gems and call 4 the gold. With gems 0 and coins 10, call 3 shows the gold and the
    /// index jumps to 5, so later calls create nothing.
    /// </summary>
    public void GetNext()
    {
        if (_currentItemNumber < _cards.Count)
        {
            this.CreateCard(_cards[_currentItemNumber]);
        }
        else if (_currentItemNumber == _cards.Count)
        {
            if (_gem != 0)
            {
                this.CreateCoinGem(this._gem, GemOrGold.Gem);
            }
            else
            {
                if (_coin != 0)
                {
                    this.CreateCoinGem(this._coin, GemOrGold.Gold);
                    // This extra step, together with the increment at the end, skips the
                    // index-after-cards branch, because the gold display has already been shown.
                    _currentItemNumber++;
                }
                else
                {
                    // With no gems and no coins, the index also moves two steps, so no further
                    // item is created.
                    _currentItemNumber++;
                }
            }


        }
        else if (_currentItemNumber == _cards.Count + 1)
        {
            // Reached only after the gem display has been shown at the previous index. It shows
            // the gold from _coin.
            this.CreateCoinGem( this._coin , GemOrGold.Gold);

        }

        _currentItemNumber++;
    }
}
