/*
 * Fills one shop card's UI from a ClientCardsOnSaleModel and keeps it current. Setdetail writes
 * the offer id into the attached PlayMaker FSM and sets the name and type texts. It sets a price
 * derived from the rarity's unit coin price and how many have been bought, shows the player's
 * upgrade progress on one of two slider and text pairs, and assigns the card picture. Start
 * subscribes to the store reload message so each reload reruns Setdetail while a model is
 * assigned, and OnDestroy drops that subscription. BuyCard hands the model on inside a
 * BuyCardMesaage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeControl;
using UnityEngine.UI;
[RequireComponent(typeof(RectTransform))]
public class CardOnSaleController : Controller<ClientCardsOnSaleModel>
{
    public GameObject CardName;
    public GameObject CardType;
    public GameObject CardPic;
    public GameObject CardCost;
    public Slider Progress;
    public Text ProgrerssText;
    public Slider ProgressFull;
    public Text ProgressTextFull;
    public Transform Badge;
    public ClientCardsOnSaleModel Card
    {
        get { return model; }
        set
        {
            model = value;
        }
    }
    /// <summary>
    /// Every step runs inside one try block, so the first exception, such as a missing component or
    /// an id absent from the player's shop card list, logs and skips all later UI updates,
    /// including the picture.
    /// </summary>
    public void Setdetail()
    {
        try
        {
            gameObject.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt(StaticValue.PopUpId).Value = model.ClientCardsOnSaleModelId;
            CardName.GetComponent<Text>().text = model.Card.CardName.ToString();
            CardType.GetComponent<Text>().text = model.Card.Type.ToString();
            // Price comes from the first config entry whose Rarity matches the card; with no match
            // the cost text keeps its previous value and an error is logged instead.
            ShopCardConfigModel UnitPrice1 = ValueUtility.Instance.Config.ShopCardConfig.FirstOrDefault(t => t.Rarity == model.Card.Rarity);
            if (UnitPrice1 != null)
            {
                ClientCardsOnSaleModel shopCardfind = ValueUtility.Instance.GetPlayer.Shop.Cards.First(t => t.ClientCardsOnSaleModelId == model.ClientCardsOnSaleModelId);
                ShopCardConfigModel UnitPrice = ValueUtility.Instance.Config.ShopCardConfig.First(t => t.Rarity == model.Card.Rarity);
                // The first argument to PriceFormola is fixed at 1, and passing TotalPurchased
                // lets the price vary with how many of this offer were already bought.
                CardCost.GetComponent<Text>().text = StaticValue.PriceFormola(1, UnitPrice.UnitPrice.Coin, model.TotalPurchased).ToString();
            }
            else
            {
                Debug.LogError("Error Message Is : " + "Cost is In Null " + "Model is : " + model.Card.CardName + "  game objec Name"+ gameObject.name + " Stack Is :CardOnSaleController Line :28 ");
            }
            // Progress prefers the player's own copy of the card, matched by CardName, over the
            // values carried in the shop model.
            CardModel cardModelOwner = ValueUtility.Instance.GetPlayer.CardsFound.FirstOrDefault(t => t.CardName == model.Card.CardName);
            // All four progress widgets must be assigned; if any is missing, neither branch runs
            // and the bars are left untouched.
            if (cardModelOwner != null
                && Progress != null && ProgressFull != null && ProgressTextFull != null && ProgrerssText != null)
            {
                // Reaching or passing the maximum, e.g. 10 / 10 or 12 / 10, switches to the full
                // bar, while 9 / 10 stays on the normal one.
                if (cardModelOwner.UpgradeCurrentProgress >= cardModelOwner.UpgradeMaxProgress)
                {
                    ActiveProgress(true);
                    ProgressFull.maxValue = cardModelOwner.UpgradeMaxProgress;
                    ProgressFull.value = cardModelOwner.UpgradeCurrentProgress;
                    ProgressTextFull.text = cardModelOwner.UpgradeCurrentProgress + " / " + cardModelOwner.UpgradeMaxProgress;
                }
                else
                {
                    ActiveProgress(false);
                    Progress.maxValue = cardModelOwner.UpgradeMaxProgress;
                    Progress.value = cardModelOwner.UpgradeCurrentProgress;
                    ProgrerssText.text = cardModelOwner.UpgradeCurrentProgress + " / " + cardModelOwner.UpgradeMaxProgress;
                }
            }
            else if (Progress != null && ProgressFull != null && ProgressTextFull != null && ProgrerssText != null)
            {
                ActiveProgress(false);

                Progress.maxValue = model.Card.UpgradeMaxProgress;
                Progress.value = model.Card.UpgradeCurrentProgress;
                ProgrerssText.text = model.Card.UpgradeCurrentProgress + " / " + model.Card.UpgradeMaxProgress;
            }

            var sprite = Resources.LoadAsync<Sprite>(StaticValue.CardUpgradeImageAddress + model.Card.CardName.ToString());
            CardPic.GetComponent<Image>().sprite = sprite.asset as Sprite;
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Message Is : " + ex.Message + " In " + gameObject.name + " Stack Is : " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Shows one slider and its text: true shows the full pair and hides the normal pair, false
    /// does the reverse.
    /// </summary>
    private void ActiveProgress(bool full)
    {
        if (full)
        {
            ProgressFull.gameObject.SetActive(true);
            Progress.gameObject.SetActive(false);
            ProgressTextFull.gameObject.SetActive(true);
            ProgrerssText.gameObject.SetActive(false);
        }
        else
        {
            ProgressFull.gameObject.SetActive(false);
            Progress.gameObject.SetActive(true);
            ProgressTextFull.gameObject.SetActive(false);
            ProgrerssText.gameObject.SetActive(true);
        }
    }
    protected override void OnInitialize()
    {

    }
    /// <summary>
    /// Only sends the message; this controller changes none of its own state on purchase.
    /// </summary>
    public void BuyCard()
    {
        Message.Send(new BuyCardMesaage()
        {
            Card = model
        }
                     );
    }
    void Start()
    {
        Message.AddListener(StaticValue.ReloadStoreCard,Reoad);
    }

    void OnDestroy()
    {
        Message.RemoveListener(StaticValue.ReloadStoreCard,Reoad);
    }
    /// <summary>
    /// Guarded because a reload can arrive before a model is assigned, and Setdetail dereferences
    /// model right away.
    /// </summary>
    void  Reoad()
    {
        if(model!=null)
            Setdetail();
    }
}
