/*
 * Fills a card collection panel with the player's found cards and the cards still missing, keeps
 * two PlayMaker state machines in step, and scrolls the panel to a chosen card. A Card button
 * click rebuilds the static objCards map through InitializCards, which places cards in slots,
 * hides unused slots and writes object arrays, id arrays and counts into the FSMs. The three sorts
 * reorder objCards' keys and call InitializCards again in its light mode, which only rewrites a
 * sort-specific id array and the counts. Deck changes and popup messages arrive through listeners
 * registered in Awake and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardPanelController : Controller<CardModel>
{
    public int CountOfCardInRow = 7;

    /// <summary>
    /// Slot components gathered in Awake; counters in InitializCards index into these lists.
    /// </summary>
    private List<DeckCardItemCardPanelController> DeckCards;
    private List<CardPanelCardItemController> OtherCards;

    public GameObject BattelDeckParent;

    public GameObject OtherCardParent;
    public GameObject CardPanelFsm;
    public PlayMakerFSM HajiFsm;

    public Text AvgElixir;
    public Text CountOfCardsFound;

    private PlayMakerFSM fsm;
    /// <summary>
    /// Static, so shared by every instance; set true on wake and on any click that is not the Card
    /// button.
    /// </summary>
    public static bool ViewMoode;
    public GameObject Scroll;
    public RectTransform MaskTransform;

    /// <summary>
    /// Maps each card shown to its slot object; its keys also drive the sorts and the elixir
    /// average.
    /// </summary>
    public static Dictionary<CardModel, GameObject> objCards;

    protected override void OnInitialize()
    {
    }

    /// <summary>
    /// Code of the last sort run, "R", "E" or "A", replayed by DeckChanged; empty means none yet.
    /// </summary>
    private string _lastSort = "";

    /// <summary>
    /// With onInitializ true it binds cards to slots and needs objCards to be a fresh, empty map,
    /// since Add rejects a key already present; with false it touches no slots and only writes
    /// idArrayName and the counts.
    /// </summary>
    private void InitializCards(List<CardModel> lstCard, string idArrayName, bool onInitializ)
    {
        var Allcards = ValueUtility.Instance.Config.CardsConfig.AllCards.Where(t => t.Level == 1).ToList();
        print("Card");
        fsm = CardPanelFsm.GetComponent<PlayMakerFSM>();
        // Owned cards in the list over non-pup level-1 config cards: 12 owned out of 30 such cards
        // shows "12/30".
        CountOfCardsFound.text = lstCard.Count(t => t.IsOwner) + "/" + Allcards.Count(t => !t.IsPup);

        // Each counter advances only after a card is fully placed, so a failed placement leaves
        // its slot for the next card.
        var SlotCounter = 0;
        var CardCounter = 0;

        if (onInitializ)
        {
            try
            {
            }
            catch (Exception)
            {
            }

            #region Filling Card Panel With Cards

            // Only owned cards are placed, in list order; cards that are not owned fall through
            // both branches.
            foreach (var card in lstCard)
                if (card.IsBattelCard && card.IsOwner)
                {
                    try
                    {
                        // ElementAt past the last slot throws, so surplus deck cards are logged by
                        // the catch below and not shown.
                        var deckSlot = DeckCards.ElementAt(SlotCounter);

                        deckSlot.Card = card;
                        deckSlot.SetDetail(true);
                        objCards.Add(card, deckSlot.gameObject);
                        SlotCounter++;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error Message Is : " + e.Message + " In " + name + " Stack Is : " +
                                       e.StackTrace);
                    }
                }
                else if (!card.IsBattelCard && card.IsOwner)
                {
                    try
                    {
                        var cardSlot = OtherCards.ElementAt(CardCounter);
                        cardSlot.IsOwner = card.IsOwner;
                        cardSlot.Card = card;
                        cardSlot.SetDetail(true);
                        objCards.Add(card, cardSlot.gameObject);
                        CardCounter++;
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Error Message Is : " + e.Message + " In " + name + " Stack Is : " +
                                       e.StackTrace);
                    }
                }

            // Config cards with no name match in the list, pup cards excluded, become the
            // not-yet-found entries shown after the owned ones.
            var notFoundCards = ObjectCopier.MyClone(Allcards
                .Where(t => lstCard.All(c => c.CardName != t.CardName) && !t.IsPup).ToList());

            // Missing cards get ids after the highest found id: with a maximum of 25, three
            // missing cards get 26, 27 and 28. Max throws on an empty sequence, so lstCard must
            // hold a card here.
            var MaxId = lstCard.Max(t => t.CardId);

            foreach (var card in notFoundCards)
                try
                {
                    // Stops once the other-card slots are all used; remaining missing cards are
                    // neither shown nor added to objCards.
                    if (CardCounter >= OtherCards.Count)
                        break;
                    var cardSlot = OtherCards.ElementAt(CardCounter);
                    card.IsBattelCard = false;
                    cardSlot.IsOwner = false;
                    MaxId++;
                    card.CardId = MaxId;
                    cardSlot.Card = card;
                    cardSlot.SetDetail(true);
                    objCards.Add(card, cardSlot.gameObject);

                    CardCounter++;
                }
                catch (Exception e)
                {
                    Debug.LogError("Error Message Is : " + e.Message + " In " + name + " Stack Is : " +
                                   e.StackTrace);
                }


            // Slots past the last filled one are hidden so empty placeholders do not appear.
            for (var i = SlotCounter; i < DeckCards.Count; i++)
                DeckCards.ElementAt(i).gameObject.SetActive(false);

            for (var i = CardCounter; i < OtherCards.Count; i++)
                OtherCards.ElementAt(i).gameObject.SetActive(false);

            #endregion

            var inGameCard = objCards.Where(c => c.Key.IsBattelCard);

            // Average throws on an empty sequence, so this needs at least one battle card in
            // objCards. Costs 3, 4 and 5 give "4.0".
            var avg = inGameCard.Average(t => t.Key.ElixirCost);

            AvgElixir.text = avg.ToString("F1");

            // Object and id arrays list non-deck entries in the same objCards order, so index i in
            // one matches index i in the other.
            fsm.FsmVariables.GetFsmArray(StaticValue.CardPanelOtherCardsObjects).Values =
                objCards.Where(c => !c.Key.IsBattelCard).Select(t => t.Value).ToArray();
            fsm.FsmVariables.GetFsmArray(idArrayName).Values =
                objCards.Where(t => !t.Key.IsBattelCard).Select(c => IntToObject(c.Key.CardId)).ToArray();
            fsm.FsmVariables.GetFsmInt(StaticValue.CardPanelCardsCount).Value = CardCounter;
            HajiFsm.FsmVariables.GetFsmInt(StaticValue.CardPanelDeckCardsCount).Value =
                objCards.Count(c => c.Key.IsBattelCard);
            HajiFsm.FsmVariables.GetFsmInt(StaticValue.CardPanelOtherCardsCount).Value =
                objCards.Count(c => !c.Key.IsBattelCard);
            HajiFsm.FsmVariables.GetFsmArray(StaticValue.CardPanelOtherCardsObjectHaji).Values =
                objCards.Where(t => !t.Key.IsBattelCard).Select(c => c.Value).ToArray();
        }
        else
        {
            // Light mode: lstCard arrives already sorted, so this array holds non-deck ids in
            // sorted order; counts cover every card in the list, owned or not.
            fsm.FsmVariables.GetFsmArray(idArrayName).Values = lstCard.Where(t => !t.IsBattelCard)
                .Select(c => IntToObject(c.CardId))
                .ToArray();
            fsm.FsmVariables.GetFsmInt(StaticValue.CardPanelCardsCount).Value = lstCard.Count(t => !t.IsBattelCard);
            HajiFsm.FsmVariables.GetFsmInt(StaticValue.CardPanelDeckCardsCount).Value =
                lstCard.Count(c => c.IsBattelCard);
            HajiFsm.FsmVariables.GetFsmInt(StaticValue.CardPanelOtherCardsCount).Value =
                lstCard.Count(c => !c.IsBattelCard);
        }
    }

    /// <summary>
    /// Slot lists follow the children's hierarchy order, which fixes which slot receives each card.
    /// </summary>
    private void Awake()
    {
        DeckCards = BattelDeckParent.GetComponentsInChildren<DeckCardItemCardPanelController>().ToList();
        OtherCards = OtherCardParent.GetComponentsInChildren<CardPanelCardItemController>().ToList();
        ViewMoode = true;

        Message.AddListener<CardMessage>(StaticValue.CardPanelPopupMessage, MsgChangeScrol);
        Message.AddListener<ClickMessage>(MsgClick);
        Message.AddListener<DeckChangeMessage>(StaticValue.ChangeDeckCardPanel, DeckChanged);
        Message.AddListener<CardMessage>(StaticValue.DeckCardPanelPopupMessage, MsgChangeScrol);
    }

    private void OnDestroy()
    {
        Message.RemoveListener<CardMessage>(StaticValue.DeckCardPanelPopupMessage, MsgChangeScrol);
        Message.RemoveListener<DeckChangeMessage>(StaticValue.ChangeDeckCardPanel, DeckChanged);
        Message.RemoveListener<ClickMessage>(MsgClick);
        Message.RemoveListener<CardMessage>(StaticValue.CardPanelPopupMessage, MsgChangeScrol);
    }

    private void MsgClick(ClickMessage clk)
    {
        if (clk.ButtonClickedName == ButtonName.Card)
        {
            // A new map on each Card click, so repeated opens do not hit duplicate keys; the
            // loaded event is sent only after the FSM arrays are written.
            objCards = new Dictionary<CardModel, GameObject>();
            InitializCards(ValueUtility.Instance.GetPlayer.CardsFound, StaticValue.CardPanelOtherCardsIds, true);
            fsm.SendEvent(StaticValue.CardPanelCardLoaded);
        }
        else
        {
            ViewMoode = true;
        }
    }

    private void MsgChangeScrol(CardMessage message)
    {
        // Deck cards are reached by tweening to the top (normalized position 1) over 0.2 s; other
        // cards are centred through ChangeScroll.
        if (message.Card.IsBattelCard)
        {
            var scroll = Scroll.GetComponent<ScrollRect>();

            DOTween.To(() => scroll.verticalNormalizedPosition,
                x => scroll.verticalNormalizedPosition = x, 1,
                0.2f);
        }
        else
        {
            ChangeScroll(message.Card.CardId, message.CardObjet);
        }
    }

    private void DeckChanged(DeckChangeMessage changeMessage)
    {
        // Entries are compared after Convert.ToInt32 since the array holds boxed ints; each one
        // equal to OldId is replaced by NewId in the array returned by Values.
        var fsmArray = fsm.FsmVariables.GetFsmArray(StaticValue.CardPanelOtherCardsIds).Values;

        for (var i = 0; i < fsmArray.Length; i++)
            if (Convert.ToInt32(fsmArray[i]) == changeMessage.OldId)
                fsmArray[i] = IntToObject(changeMessage.NewId);

        // Recomputed from the IsBattelCard flags currently on the objCards keys.
        AvgElixir.text = objCards.Where(c => c.Key.IsBattelCard).Average(t => t.Key.ElixirCost).ToString("F1");

        // Re-runs the last sort so its sorted id array reflects the change.
        switch (_lastSort)
        {
            case "R":
                RaritySort();
                break;
            case "E":
                ElixirSort();
                break;
            case "A":
                ArenaSort();
                break;
        }
    }


    /// <summary>
    /// Boxes the int, since FSM array values are objects.
    /// </summary>
    private object IntToObject(int value)
    {
        return value;
    }

    private void ElixirSort()
    {
        _lastSort = "E";
        // Owned cards come first, each group ordered by cost with a stable OrderBy: owned costs 3,
        // 1, 4 and a missing card of cost 2 give 1, 3, 4, 2.
        var orderCards = objCards
            .Select(t => t.Key)
            .Where(t => t.IsOwner)
            .OrderBy(t => t.ElixirCost).ToList();
        var orderCards2 = objCards
            .Select(t => t.Key)
            .Where(t => !t.IsOwner)
            .OrderBy(t => t.ElixirCost).ToList();

        orderCards.AddRange(orderCards2);
        InitializCards(orderCards, StaticValue.CardPanelOtherCardIdsByElixir, false);
        fsm.SendEvent(StaticValue.CardPanelElixirSort);
    }

    private void ArenaSort()
    {
        _lastSort = "A";
        // Same owned-first layout as ElixirSort, keyed on ArenaLevel and written to the arena id
        // array.
        var orderCards = objCards
            .Select(t => t.Key)
            .Where(t => t.IsOwner)
            .OrderBy(t => t.ArenaLevel).ToList();
        var orderCards2 = objCards
            .Select(t => t.Key)
            .Where(t => !t.IsOwner)
            .OrderBy(t => t.ArenaLevel).ToList();

        orderCards.AddRange(orderCards2);
        InitializCards(orderCards, StaticValue.CardPanelOtherCardIdsByArena, false);
        fsm.SendEvent(StaticValue.CardPanelArenaSort);
    }

    private void RaritySort()
    {
        _lastSort = "R";

        // Same owned-first layout, keyed on Rarity and written to the rarity id array.
        var orderCards = objCards
            .Select(t => t.Key)
            .Where(t => t.IsOwner)
            .OrderBy(t => t.Rarity).ToList();

        var orderCards2 = objCards
            .Select(t => t.Key)
            .Where(t => !t.IsOwner)
            .OrderBy(t => t.Rarity).ToList();

        orderCards.AddRange(orderCards2);
        InitializCards(orderCards, StaticValue.CardPanelOtherCardIdsByRarity, false);
        fsm.SendEvent(StaticValue.CardPanelRaritySort);
    }

    private void Update()
    {
    }

    private void ChangeScroll(int cardId, GameObject cardObject)
    {
        #region Moving To Card

        // GetComponentInParent checks this object first, so the parent passed is this object's own
        // RectTransform when it has one.
        CenterToItem(GetComponentInParent<RectTransform>(), cardObject.GetComponent<RectTransform>());
        Canvas.ForceUpdateCanvases();

        #endregion
    }

    /// <summary>
    /// Tweens the scroll over 0.2 s to 1 plus the item's local y minus half its height, taken as a
    /// fraction of the parent height.
    /// </summary>
    public void CenterToItem(RectTransform parent, RectTransform item)
    {
        var scroll = Scroll.GetComponent<ScrollRect>();

        var itemHeight = item.localPosition.y - item.rect.height / 2;
        var parentHeight = parent.rect.height;
        // Item at local y -300 with height 200 gives -400; over a parent height of 800 that is
        // -0.5, so the target is 0.5. The target is not clamped to 0 to 1 here.
        var yPos = (itemHeight * 1f) / parentHeight;

        DOTween.To(() => scroll.verticalNormalizedPosition,
            x => scroll.verticalNormalizedPosition = x, 1 + yPos,
            0.2f);
    }
}
