/*
 * Shows a shop popup for a card on sale and handles its three purchase tiers: one unit, a step-one
 * batch and a step-two batch that buys up to the remaining limit. A PopUpInShop message makes
 * SetDetaile fetch the current shop entry, the rarity config and the player's copy of the card. It
 * then computes counts and prices, toggles the tier buttons and fills the progress bar. The click
 * handlers check coins against the stored tier price before starting a purchase. A ReloadStoreCard
 * message replays the last message so the figures are refreshed.
 */
using CodeControl;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class CardInShopPopUpController : Controller<ClientCardsOnSaleModel>
{
    /// <summary>
    /// This is the name of the FSM int variable that receives the on-sale id of the shown card.
    /// </summary>
    public string ItemIdName = "CardId";
    public Text UnitPrice;
    public Text StpOnePrice;
    public Text StpTwoPrice;
    public Text CntOne;
    public Text CntTwo;
    public Text MaxCount;
    public Text ProgressText;
    public Text CardNameText;
    public Image CardImage;
    public EnergyBar Progress;
    public PlayMakerFSM TargetFsm;
    public Button St0;
    public Button St1;
    public Button St2;
    /// <summary>
    /// Remembered so that BtnListener can rebuild the popup after the store reloads.
    /// </summary>
    private BuyCardMesaage _lastMessage;
    private int _stOneCount;
    private int _stTwoCount;
    private int _priceSt0;
    private int _priceSt1;
    private int _priceSt2;

    protected override void OnInitialize()
    {
        
    }
    void SetDetaile(BuyCardMesaage message)
    {
        _lastMessage = message;
        // The FSM is looked up on this object first and then in its children, and is cached after
        // the first lookup. If neither has one, the next line throws.
        if (TargetFsm == null)
        {
            TargetFsm = GetComponent<PlayMakerFSM>();
            if (TargetFsm == null)
            {
                TargetFsm = GetComponentInChildren<PlayMakerFSM>();
            }
        }
        TargetFsm.FsmVariables.GetFsmInt(ItemIdName).Value = message.Card.ClientCardsOnSaleModelId;
        // The model is re-read from the player's shop by id, so TotalPurchased is current. First
        // throws if the id is no longer on sale.
        model = ValueUtility.Instance.GetPlayer.Shop.Cards.First(t => t.ClientCardsOnSaleModelId == message.Card.ClientCardsOnSaleModelId);
        var ShopConfigModel = ValueUtility.Instance.Config.ShopCardConfig.First(t => t.Rarity == model.Card.Rarity);
        // The player's own copy is preferred so that the progress bar shows their upgrade
        // progress. A base card from GetCard is used if the player has none.
        var card = ValueUtility.Instance.GetPlayer.CardsFound.FirstOrDefault(t => t.CardName == model.Card.CardName) ??
                 ValueUtility.Instance.GetCard(model.Card.CardName);
        CardNameText.GetComponent<PersianTextScript>().SetText(ValueUtility.Instance.PersianCardName(model.Card.CardName.ToString()), false);
        var clientCardsOnSale = model;
        // Grows linearly with past purchases. Example: a unit coin price of 10 and 3 bought give
        // 10 + 3 * 10 = 40.
        _priceSt0 = ShopConfigModel.UnitPrice.Coin + model.TotalPurchased * ShopConfigModel.UnitPrice.Coin;
        // Every refresh shows all buttons again, because an earlier refresh may have hidden some.
        if (St0!=null)
        {
            St0.gameObject.SetActive(true);
        }
        if (St1 != null)
        {
            St1.gameObject.SetActive(true);
        }
        if (St2 != null)
        {
            St2.gameObject.SetActive(true);
        }
        // Purchases have reached the step-two limit. The int.MaxValue prices make CanBuy reject
        // every tier for any smaller coin balance.
        if (clientCardsOnSale.TotalPurchased >= ShopConfigModel.StepTwoCount)
        {
            CntOne.text = "-";
            CntTwo.text = "-";
            StpTwoPrice.text = "-";
            StpOnePrice.text = "-";
            _stOneCount = 0;
            _stTwoCount = 0;
            _priceSt0 = int.MaxValue;
            _priceSt1 = int.MaxValue;
            _priceSt2 = int.MaxValue;
            if (St0 != null)
            {
                St0.gameObject.SetActive(false);
            }
            if (St1 != null)
            {
                St1.gameObject.SetActive(false);
            }
            if (St2 != null)
            {
                St2.gameObject.SetActive(false);
            }
        }
        else if ((ShopConfigModel.StepOneCount) >= (ShopConfigModel.StepTwoCount - clientCardsOnSale.TotalPurchased))
        {
            _stOneCount = ShopConfigModel.StepTwoCount - clientCardsOnSale.TotalPurchased;
            _stTwoCount = ShopConfigModel.StepTwoCount - clientCardsOnSale.TotalPurchased;
            _priceSt1 = StaticValue.PriceFormola(
                ShopConfigModel.StepTwoCount - clientCardsOnSale.TotalPurchased,
                ShopConfigModel.UnitPrice.Coin,
                model.TotalPurchased);
            _priceSt2 = StaticValue.PriceFormola(
                ShopConfigModel.StepTwoCount - clientCardsOnSale.TotalPurchased,
                ShopConfigModel.UnitPrice.Coin,
                model.TotalPurchased);
        }
        else
        {
            // Example: StepOne 10, StepTwo 50 and 20 bought give step one 10 cards and step two
            // the remaining 30.
            _stOneCount = ShopConfigModel.StepOneCount;
            _stTwoCount = ShopConfigModel.StepTwoCount - clientCardsOnSale.TotalPurchased;
            _priceSt1 = StaticValue.PriceFormola(
                ShopConfigModel.StepOneCount,
                ShopConfigModel.UnitPrice.Coin,
                model.TotalPurchased);
            _priceSt2 = StaticValue.PriceFormola(
                ShopConfigModel.StepTwoCount - clientCardsOnSale.TotalPurchased,
                ShopConfigModel.UnitPrice.Coin,
                model.TotalPurchased);
        }
        // Once purchases reach StepOneCount, the St2 button is hidden. Example: StepOne 10 and 12
        // bought.
        if (clientCardsOnSale.TotalPurchased >= ShopConfigModel.StepOneCount)
        {
            if (St2 != null)
            {
                St2.gameObject.SetActive(false);
            }
        }
        UnitPrice.text = _priceSt0.ToString();
        CntOne.text = _stOneCount.ToString();
        CntTwo.text = _stTwoCount.ToString();
        StpOnePrice.text = _priceSt1.ToString();
        StpTwoPrice.text = _priceSt2.ToString();
        // Shows how many more can be bought before the step-two limit.
        MaxCount.text = "X " + (ShopConfigModel.StepTwoCount - clientCardsOnSale.TotalPurchased);
        
        Progress.valueMax = card.UpgradeMaxProgress;
        Progress.valueCurrent = card.UpgradeCurrentProgress;
        ProgressText.text = card.UpgradeCurrentProgress + " / " + card.UpgradeMaxProgress;
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.CardUpgradeImageAddress + model.Card.CardName);
    }
    #region Action Buy Card OrStp

    public void St0Click()
    {
        if (CanBuy(_priceSt0))
        {
            // Buys a single unit. The Success and Fail callbacks passed here have empty bodies.
            MarketUtility.BeginPurchase(string.Empty,
                 model.ClientCardsOnSaleModelId,
                 ProductType.Gem, OnSaleType.Card,
                 Success, Fail, 1);
        }
    }
    public void St1Click()
    {
        if (CanBuy(_priceSt1))
        {
            // The quantity is the step-one count worked out in SetDetaile.
            MarketUtility.BeginPurchase(string.Empty,
                model.ClientCardsOnSaleModelId,
                ProductType.Gem, OnSaleType.Card,
                Success, Fail, _stOneCount);
        }
    }
    public void St2Click()
    {
        if (CanBuy(_priceSt2))
        {
            // The quantity is the step-two count worked out in SetDetaile.
            MarketUtility.BeginPurchase(string.Empty,
                model.ClientCardsOnSaleModelId,
                ProductType.Gem, OnSaleType.Card,
                Success, Fail, _stTwoCount);
        }
    }
    void Success()
    {

    }
    void Fail()
    {

    }

    #endregion
    #region Event Methods
    // Use this for initialization
    private void Start()
    {
        // These are the same handlers that OnDestroy removes. Removing them stops messages from
        // reaching a destroyed popup.
        Message.AddListener(StaticValue.ReloadStoreCard, BtnListener);
        Message.AddListener<BuyCardMesaage>(StaticValue.PopUpInShop, SetDetaile);
    }
    private void BtnListener()
    {
        // A reload that arrives before any popup message is ignored.
        if (_lastMessage == null)
        {
            return;
        }
        SetDetaile(_lastMessage);
    }
    private void OnDestroy()
    {
        Message.RemoveListener(StaticValue.ReloadStoreCard, BtnListener);
        Message.RemoveListener<BuyCardMesaage>(StaticValue.PopUpInShop, SetDetaile);
    }
    #endregion

    #region Private Method
    private bool CanBuy(int price)
    {
        var coins = ValueUtility.Instance.GetPlayer.Coins;
        var gems = ValueUtility.Instance.GetPlayer.Gems;
        // Only coins are compared with the price. Gems are read just so NotEnough can suggest a
        // top-up.
        if (price > coins)
        {
            Debug.LogError("Coin Not Enough");
            NotEnough(gems, coins, price);
            return false;
        }
        return true;
    }
    private void NotEnough(int gems, int coins, int coinsNeeded, int gemsNeeded = 0)
    {
        // Picks the smallest coin pack that covers the shortfall. Example: 500 needed and 200 held
        // leave a 300 shortfall, so with packs of 100 and 1000 the 1000 pack is chosen. If no pack
        // is large enough, nothing happens.
        var coinPack = ValueUtility.Instance.Config.ShopCoinConfig.OrderBy(x => x.Count).FirstOrDefault(x => x.Count >= (coinsNeeded - coins));
        if (coinPack != null)
        {
            gemsNeeded = coinPack.Cost.Gem;
            // If the player already has enough gems for that pack, no further step is taken here.
            if (gemsNeeded > gems)
            {
                // The smallest gem offer that covers the gem shortfall is triggered as if it had
                // been clicked. If none is large enough, the store scroll is moved to the bottom,
                // which is where verticalNormalizedPosition 0 points.
                var gemOffer = MainSceneContainer.Instance.GemOnSaleControllers.OrderBy(x => x.CountInt).FirstOrDefault(x => x.CountInt >= (gemsNeeded - gems));
                if (gemOffer != null)
                {
                    gemOffer.Onclick();
                }
                else
                {
                    if (MainSceneContainer.Instance.StoreScrollRect != null)
                        MainSceneContainer.Instance.StoreScrollRect.verticalNormalizedPosition = 0;
                }
            }
        }
    }
    #endregion
}
