/*
 * Fills the shop's gem purchase popup whenever a BuyGemMessage arrives on PopUpInShop; Start
 * subscribes and OnDestroy releases. SetDetail takes the pack from the message, finds a PlayMaker
 * FSM here or on a child, and writes name, category, card id, store item id and price into its
 * variables. The item id is the market's base id, with the offer postfix when there is an offer.
 * BuyClick passes that id to MarketUtility.BeginPurchase with callbacks that do nothing.
 */
using System;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class GemPopUpController : Controller<ClientGemOnSaleModel>
{
    public string CardIdName = "CardId";
    public string ItemID = "ItemID";
    public string ItemCategory = "ItemCategory";
    public string ItemName = "ItemName";
    public string ItemPrice = "ItemPrice";
    public Text Count;
    public Text Name;
    public Text Price;

    public Image PackImage;
    public PlayMakerFSM TargetFsm;
    private string _itemId;

    protected override void OnInitialize()
    {
        // Shows only name and count; the store id and price wait for SetDetail.
        Name.text = model.GemConfig.PackName;
        Count.text = model.GemConfig.Count.ToString();
    }

    private void SetDetail(BuyGemMessage gem)
    {
        model = gem.Gem;
        Name.text = model.GemConfig.PackName;
        Count.text = model.GemConfig.Count.ToString();
        // The FSM is looked up once and kept for later messages.
        if (TargetFsm == null)
        {
            TargetFsm = GetComponent<PlayMakerFSM>() ?? GetComponentInChildren<PlayMakerFSM>();
        }
        TargetFsm.FsmVariables.GetFsmString(ItemName).Value = model.GemConfig.PackName;
        TargetFsm.FsmVariables.GetFsmString(ItemCategory).Value = "Gems";
        TargetFsm.FsmVariables.GetFsmInt(CardIdName).Value = model.GemConfig.Id;
        // Without an offer, the id is the market's base id and the price is the config cost, shown
        // undivided.
        if (model.Gem == null)
        {
            switch (InitMarketBehavior.Instance.PublishingMarket)
            {
                case StoresName.Cafebazaar:
                    _itemId = model.GemConfig.CafebazaarBaseStoreId;
                    break;
                case StoresName.GooglePlay:
                    _itemId = model.GemConfig.GoogleBaseStoreId;
                    break;
                case StoresName.AppStore:
                    _itemId = model.GemConfig.AppleBaseStoreId;
                    break;
                case StoresName.SamanKish:
                    _itemId = model.GemConfig.SamanKishId;
                    break;
                case StoresName.Myket:
                    _itemId = model.GemConfig.MyketStoreId;
                    break;
                case StoresName.Amazon:
                    // Amazon gets an empty id. Any market without a case throws outside the try,
                    // so ItemID and the pack image keep their values from the previous message.
                    _itemId = string.Empty;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            Price.text = model.GemConfig.Cost.Money.ToString();
            TargetFsm.FsmVariables.GetFsmInt(ItemPrice).Value = model.GemConfig.Cost.Money;
        }
        else
        {
            // With an offer, the market's postfix is appended to the base id, so the discounted
            // product has its own store id. The shown price becomes the offer's FinalCount.
            switch (InitMarketBehavior.Instance.PublishingMarket)
            {
                case StoresName.Cafebazaar:
                    _itemId = model.GemConfig.CafebazaarBaseStoreId + model.Gem.Off.CafebazaarPostfixStoreId;
                    break;
                case StoresName.GooglePlay:
                    _itemId = model.GemConfig.GoogleBaseStoreId + model.Gem.Off.GooglePostfixStoreId;
                    break;
                case StoresName.AppStore:
                    _itemId = model.GemConfig.AppleBaseStoreId + model.Gem.Off.ApplePostfixStoreId;
                    break;
                case StoresName.SamanKish:
                    _itemId = model.GemConfig.SamanKishId + model.Gem.Off.SamanKishId;
                    break;
                case StoresName.Myket:
                    _itemId = model.GemConfig.MyketStoreId + model.Gem.Off.MyketStoreId;
                    break;
                case StoresName.Amazon:
                    _itemId = string.Empty;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            Price.text = model.Gem.Off.FinalCount.ToString();
            TargetFsm.FsmVariables.GetFsmInt(ItemPrice).Value = model.Gem.Off.FinalCount;
        }
        TargetFsm.FsmVariables.GetFsmString(ItemID).Value = _itemId;
        try
        {
            // Sprite name comes from the pack order, e.g. Order 3 looks up spr_gem_pack3; a
            // missing sprite makes First throw, and only a log follows.
            PackImage.sprite =
                Resources.LoadAll<Sprite>(StaticValue.SprAddressCoinImage)
                    .First(t => t.name == "spr_gem_pack" + model.GemConfig.Order);
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
        }
    }

    public void BuyClick()
    {
        // Uses _itemId from the last SetDetail; before any message it is null.
        MarketUtility.BeginPurchase(_itemId, model.GemConfig.Id, ProductType.Gem, OnSaleType.Gem, Success, Fail);
    }

    private void Start()
    {

        // SetDetail is private and is reached only through this message.
        Message.AddListener<BuyGemMessage>(StaticValue.PopUpInShop, SetDetail);

    }

    private void Fail()
    {
    }

    private void Success()
    {
    }

    private void OnDestroy()
    {
        Message.RemoveListener<BuyGemMessage>(StaticValue.PopUpInShop, SetDetail);
    }
}
