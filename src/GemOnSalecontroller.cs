/*
 * Shows one gem pack in the shop and runs its purchase through the PlayMaker FSM named by
 * FsmTargetName. OnInitialize fills the image, the undivided cost and the count. SetDetail then
 * finds the FSM, rewrites the price, and builds the store item id for the publishing market: the
 * base id, plus the offer postfix when there is an offer. It writes that id into the FSM. Onclick
 * starts the purchase with that id, and the Success or Fail callback sends the matching FSM event,
 * so Onclick depends on SetDetail having run.
 */
using System;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class GemOnSalecontroller : Controller<ClientGemOnSaleModel>
{
    /// <summary>
    /// Discount badge; SetDetail hides it and fills it only when the model carries an offer.
    /// </summary>
    public OffController Badge;
    public string FsmTargetName = "Purchase FSM";
    public string ItemID = "ItemID";
    public Image GemImage;
    public Image PriceImage;
    public Text Price;
    public Text Count;
    private string _itemId;
    /// <summary>
    /// Reads the shown count back from the Text; text that is not an integer gives 0.
    /// </summary>
    public int CountInt
    {
        get
        {
            var result = 0;
            if (int.TryParse(Count.text, out result))
            {
                return result;
            }

            return 0;
        }
    }

    /// <summary>
    /// Set by Onclick and cleared by Success or Fail; Update counts time only while it is set.
    /// </summary>
    private bool _buyStarted;

    public ClientGemOnSaleModel Gem
    {
        get { return model; }
        set { model = value; }
    }

    private PlayMakerFSM TargetFsm;

    public void SetDetail()
    {
        try
        {
            // First throws when no FSM here is named FsmTargetName, and the catch then skips every
            // later step, including writing ItemID.
            TargetFsm = gameObject.GetComponents<PlayMakerFSM>().First((t) => t.FsmName == FsmTargetName);
            TargetFsm.FsmVariables.GetFsmInt(StaticValue.PopUpId).Value = model.GemConfig.Id;
            GemImage.sprite =
                Resources.LoadAll<Sprite>(StaticValue.SprAddressCoinImage)
                    .FirstOrDefault(t => t.name == "spr_gem_" + model.GemConfig.PackName.ToLower());
            // Integer division by 10 after a fixed text prefix, e.g. Money 25005 shows 2500; this
            // replaces the undivided cost from OnInitialize.
            Price.text = "نﺎﻣﻮﺗ" + (model.GemConfig.Cost.Money / 10).ToString();
            Count.text = model.GemConfig.Count.ToString();

            // The base store id depends on the publishing market.
            switch (InitMarketBehavior.Instance.PublishingMarket)
            {
                // A market without a case leaves _itemId as it was before this call, here and in
                // the offer switch below.
                case StoresName.GooglePlay:
                    _itemId = model.GemConfig.GoogleBaseStoreId;
                    break;
                case StoresName.AppStore:
                    _itemId = model.GemConfig.AppleBaseStoreId;
                    break;
                case StoresName.Cafebazaar:
                    _itemId = model.GemConfig.CafebazaarBaseStoreId;
                    break;
                case StoresName.Myket:
                    _itemId = model.GemConfig.MyketStoreId;
                    break;
                case StoresName.SamanKish:
                    _itemId = model.GemConfig.SamanKishId;
                    break;
            }
            Badge.gameObject.SetActive(false);
            if (model.Gem != null)
            {
                switch (InitMarketBehavior.Instance.PublishingMarket)
                {
                    case StoresName.GooglePlay:
                        // Appending the offer postfix gives the discounted pack its own product
                        // id.
                        _itemId += model.Gem.Off.GooglePostfixStoreId;
                        break;
                    case StoresName.AppStore:
                        _itemId += model.Gem.Off.ApplePostfixStoreId;
                        break;
                    case StoresName.Cafebazaar:
                        _itemId += model.Gem.Off.CafebazaarPostfixStoreId;
                        break;
                    case StoresName.Myket:
                        _itemId += model.Gem.Off.MyketStoreId;
                        break;
                    case StoresName.SamanKish:
                        _itemId += model.Gem.Off.SamanKishId;
                        break;
                }
                Badge.Off = model.Gem.Off;
                // The badge gets the same divided cost shown in Price.
                Badge.OPrice = (model.GemConfig.Cost.Money / 10);
                Badge.SetDetail();
            }
            TargetFsm.FsmVariables.GetFsmString(ItemID).Value = _itemId;

        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
        }
    }

    protected override void OnInitialize()
    {
        transform.localScale = new Vector3(1, 1, 1);
        try
        {
            // Unlike SetDetail, this uses First, so a missing sprite throws; the catch logs it and
            // leaves Price and Count unset.
            GemImage.sprite =
                Resources.LoadAll<Sprite>(StaticValue.SprAddressCoinImage)
                    .First(t => t.name == "spr_gem_" + model.GemConfig.PackName.ToLower());

            Price.text = model.GemConfig.Cost.Money.ToString();
            Count.text = model.GemConfig.Count.ToString();

            PriceImage.sprite =
                Resources.LoadAll<Sprite>(StaticValue.SprAddressCostImage).First(t => t.name == "spr_hud_money_icon");
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
        }
    }

    public void Onclick()
    {
        // TargetFsm is null here unless SetDetail has run.
        TargetFsm.SendEvent("PurchaseBegin");
        _buyStarted = true;
        MarketUtility.BeginPurchase(_itemId, model.GemConfig.Id, ProductType.Gem, OnSaleType.Gem, Success, Fail);
    }
    private void Success()
    {
        _buyStarted = false;
        TargetFsm.SendEvent("PurchaseSuccess");
    }
    private void Fail()
    {
        _buyStarted = false;
        TargetFsm.SendEvent("PurchaseFailed");
    }

    private float _deltaTime;
    /// <summary>
    /// Time adds up only while a purchase is pending, and nothing here resets it. Once more than 5
    /// seconds have gathered, SetFadeDeactive runs on every pending frame, and _buyStarted ends
    /// true again, so only Success or Fail clear it.
    /// </summary>
    void Update()
    {
        if (_buyStarted)
        {
            _deltaTime += Time.deltaTime;
            if (_deltaTime > 5f)
            {
                _buyStarted = false;
                MarketUtility.SetFadeDeactive();
                _buyStarted = true;
            }
        }
    }
}
