/*
 * Builds and fills the list of Rare and Common cards the player has found, for choosing a card to
 * request. Start clones the first row until there is one per such card, subscribes to
 * CardRequestChoice and triggers the first fill. OnEnable refills the list on later enables once
 * data is loaded, and OnDisable clears filled so that the next enable rebuilds from current data.
 * SetDetaitle assigns cards to rows, writes the arena's request counts into ReqStats and hands the
 * used rows to the parent PlayMakerFSM. ReceivedMsg keeps the chosen card so that SelectCard can
 * send its id on Donate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CardRequestListController : CodeControl.Controller<CardModel>
{
    public List<CardRequestItemController> CardRequestItem;
    public Text ReqStats;
    public string PrefixText;
    public string BetweenText;
    public string PostfixText;
    public PlayMakerFSM ListFSM;
    public RectTransform ListTransform;
    public List<CardModel> Cards { get; set; }
    private int i;
    /// <summary>
    /// Set by OnEnable and cleared by OnDisable, so the list is filled once per enable.
    /// </summary>
    private bool filled;
    
    protected override void OnInitialize()
    {
    }

    /// <summary>
    /// Rows are filled in listCard order. When filling a row throws, the error is logged and i does
    /// not advance, so the next card takes that row.
    /// </summary>
    public void SetDetaitle(List<CardModel> listCard)
    {
        int i = 0;
        List<GameObject> rowObjects = new List<GameObject>();
        foreach (CardModel card in listCard)
        {
            try
            {
                // A card gained after Start gets a new row cloned from the first.
                if (i == CardRequestItem.Count)
                    CardRequestItem.Add(Instantiate(CardRequestItem[0], CardRequestItem[0].transform.parent));
                CardRequestItemController row = CardRequestItem.ElementAt(i);
                row.CardModel = card;
                rowObjects.Add(row.gameObject);
                i++;
            }
            catch (Exception ex)
            {
                Debug.LogError("Error Message Is : " + ex.Message + " In " +
                               this.gameObject.name + " Stack Is : " + ex.StackTrace);
            }
        }
        // Hides the rows past the last card; for example, 7 rows and 5 cards hide rows 5 and 6.
        for (int j = i; j < CardRequestItem.Count; j++)
        {
            CardRequestItem.ElementAt(j).gameObject.SetActive(false);
        }
        // First throws when no arena config has the player's arena level, and this call is outside
        // any try, so that config must exist.
        ArenaModel arena = ValueUtility.Instance.Config.ArenaConfig.
                                                     First(t => t.Level == ValueUtility.Instance.GetPlayer.ArenaLevel);
        // The text reads as PrefixText, the common count, BetweenText, the rare count and
        // PostfixText, with two spaces after each count.
        ReqStats.GetComponent<PersianTextScript>().SetText(PrefixText + arena.CommonRequestCount + "  " + BetweenText +
                                            arena.RareRequestCount + "  " +
                                            PostfixText);
        // The parent FSM gets the used rows and their count before the loading-complete event is
        // sent, so both are in place when the event fires.
        PlayMakerFSM fsm = GetComponentInParent<PlayMakerFSM>();
        fsm.FsmVariables.GetFsmArray(StaticValue.CardRequestObjectList).Values = rowObjects.ToArray();
        fsm.FsmVariables.GetFsmInt(StaticValue.CardReqCount).Value = rowObjects.Count;
        fsm.SendEvent(StaticValue.CardReqLoadingCompleteEvent);
    }

    public void SelectCard()
    {
        // model is the card last received on CardRequestChoice; only its id is sent.
        CodeControl.Message.Send(StaticValue.Donate,
                                 new CardMessage()
                                 {
                                     Card = new CardModel()
                                     {
                                         CardId = model.CardId
                                     }
                                 });
    }

    // Use this for initialization
    void Start()
    {
        // Uses the same Rare and Common filter that OnEnable passes to SetDetaitle, so at Start
        // there is one row per card.
        int count =
            ValueUtility.Instance.GetPlayer.CardsFound.Count(
                                                             t =>
                                                             t.Rarity == CardRarity.Rare ||
                                                             t.Rarity == CardRarity.Common);
        CardRequestItem = new List<CardRequestItemController>();
        ListFSM.FsmVariables.GetFsmInt("CardsCount").Value = count;
        var first = GetComponentInChildren<CardRequestItemController>();
        // Clones count - 1 copies next to the first row; with a count of 0 or 1, no clone is made
        // and the single existing row remains.
        for (int i = 0; i < count - 1; i++)
        {
            Instantiate(first,
                        first.transform.parent);
        }
        // Reads the rows back from the hierarchy, so the list holds the original and every clone
        // in hierarchy order.
        CardRequestItem = GetComponentsInChildren<CardRequestItemController>().ToList();
        CodeControl.Message.AddListener<CardMessage>(StaticValue.CardRequestChoice,
                                                     ReceivedMsg);
        // OnEnable fills only after this is set, since rows don't exist before Start; the first
        // enable ran before it, so the list is filled here.
        StartEnded = true;
        OnEnable();
    }

    private void ReceivedMsg(CardMessage msg)
    {
        model = msg.Card;
    }

    public void CenterToItem(RectTransform parent, RectTransform item)
    {
        ScrollRect scroll = gameObject.GetComponent<ScrollRect>();
        float localPosY = item.localPosition.y - item.rect.height / 2;
        float parentHeight = parent.rect.height;

        float progress = (localPosY * 1.0f) / parentHeight;
        // h is the share of the parent's height left after the item's distance from the top. For
        // example, parent height 1000 with item y -250 gives 0.75, and y 0 gives 1, which is the
        // top of the scroll.
        float h = (parentHeight - Math.Abs(item.localPosition.y))/parentHeight;
        // Tweens verticalNormalizedPosition to h over 0.2 seconds instead of jumping there.
        DOTween.To((() => scroll.verticalNormalizedPosition)
                   , x => scroll.verticalNormalizedPosition = x, h, 0.2f);
    }

    private void OnDestroy()
    {
        CodeControl.Message.RemoveListener<CardMessage>(StaticValue.CardRequestChoice, ReceivedMsg);
    }

    private bool StartEnded;
    

    void OnEnable()
    {
        // All three conditions are required: data loaded, not yet filled during this enable, and
        // Start finished.
        if (ValueUtility.Instance.Loaded && !filled && StartEnded)
        {
            filled = true;
            SetDetaitle(ValueUtility.Instance.GetPlayer.CardsFound
                                    .Where(t => t.Rarity == CardRarity.Rare || t.Rarity == CardRarity.Common).ToList());
        }
    }

    void OnDisable()
    {
        // Lets the next enable rebuild the rows from the player's cards as they are at that time.
        filled = false;
    }
}
