/*
 * Fills the coin purchase popup from a BuyCoinMessage on PopUpInShop and buys coins with gems.
 * SetDetail stores the pack, shows count, price and image, and keeps the price in _price. BuyClick
 * checks that price against the player's gems, and Success hides the popup and its parent.
 */
using System;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class GoldPopUpController : Controller<ClientCoinsOnsaleModel>
{
    public string ItemIdName = "CardId";
    public Text Count;
    public Text Price;
    public Image PackImage;
    public PlayMakerFSM TargetFsm;
    private string _itemId;
    private int _price;
    protected override void OnInitialize()
    {
    }

    private void SetDetail(BuyCoinMessage coin)
    {
        model = coin.Coin;
        if (TargetFsm == null)
        {
            TargetFsm = GetComponent<PlayMakerFSM>();
            if (TargetFsm == null)
            {
                TargetFsm = GetComponentInChildren<PlayMakerFSM>();
            }
        }
        TargetFsm.FsmVariables.GetFsmInt(ItemIdName).Value = coin.Coin.CoinConfig.Id;
        if (Count != null)
        {
            Count.text = model.CoinConfig.Count.ToString();
        }
        else
        {
            Debug.LogError("Count in gold PopUp resfrence not set ");
        }
        // With an offer the price is its FinalCount, otherwise the pack's gem cost.
        _price = model.Coin != null ? model.Coin.Off.FinalCount : model.CoinConfig.Cost.Gem;
        Price.text = _price.ToString();
        try
        {
            // Name follows the pack order, e.g. Order 2 gives spr_coin_pack2; a missing sprite is
            // ignored without a log.
            PackImage.sprite = Resources.LoadAll<Sprite>(StaticValue.SprAddressCoinImage).First(t => t.name == "spr_coin_pack" + model.CoinConfig.Order);
        }
        catch (Exception)
        {
        }
    }
    public void BuyClick()
    {
        // Passes an empty item id, so the pack is named only by its config id.
        if (CanBuy())
        {
            //buy
            MarketUtility.BeginPurchase(string.Empty, model.CoinConfig.Id, ProductType.Gem, OnSaleType.Coin, Success, Fail);
        }
    }

    private void Success()
    {
        // Both objects move to the front of the sibling order before being deactivated.
        transform.parent.transform.SetAsFirstSibling();
        transform.SetAsFirstSibling();
        gameObject.SetActive(false);
        transform.parent.gameObject.SetActive(false);
    }

    private void Fail()
    {
    }
    private bool CanBuy()
    {
        // Equal gems are enough: with 100 gems, a price of 100 passes and 101 fails.
        if (_price > ValueUtility.Instance.GetPlayer.Gems)
        {
            Debug.LogError("Gem Not Enough");
            return false;
        }
        return true;
        
    }

    private void Start()
    {

        Message.AddListener<BuyCoinMessage>(StaticValue.PopUpInShop, SetDetail);

    }

    private void OnDestroy()
    {
        Message.RemoveListener<BuyCoinMessage>(StaticValue.PopUpInShop, SetDetail);
    }
}
