/*
 * Shows one coin pack offered in the shop, with its image, gem price and amount, and opens the buy
 * popup when pressed. OnInitialize fills the basic display. SetDetial also sets the PlayMaker
 * popup id, applies a discount badge and records the final price in ValueUtility's ShopPrices.
 * Each method wraps its work in a try block that logs any exception, so a missing sprite or
 * component ends the rest of that method with only the log to show for it.
 */
using System;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class CoinOnSaleController : Controller<ClientCoinsOnsaleModel>
{

    public string       FsmTargetName = "FSMbutton";
    public OffController Badge;
    public Image                CoinImage;
    public Image                PriceImage;
    public Text                 Price;
    public Text                 Count;
    
    private int price;

    public ClientCoinsOnsaleModel Coin
    {
        get { return model; }
        set
        {
            model = value;
        }
    }

    public void SetDetial()
    {
        try
        {
            // Writes the pack's config id into the PopUpId int of the FSM named FsmTargetName. If
            // no FSM has that name, First throws and the badge and ShopPrices steps below are
            // skipped.
            gameObject.GetComponents<PlayMakerFSM>().First(t => t.FsmName == FsmTargetName).FsmVariables
                      .GetFsmInt(StaticValue.PopUpId).Value = model.CoinConfig.Id;
            // The sprite is looked up by name; for example, pack name "Small" gives
            // spr_coin_small. FirstOrDefault leaves the image empty if nothing matches, unlike the
            // First in OnInitialize, which throws.
            CoinImage.sprite                = Resources.LoadAll<Sprite>(StaticValue.SprAddressCoinImage).FirstOrDefault(t => t.name == "spr_coin_" + model.CoinConfig.PackName.ToLower());
            Price.text                      = model.CoinConfig.Cost.Gem.ToString();
            price                           = model.CoinConfig.Cost.Gem;
            Count.text                      = model.CoinConfig.Count.ToString();
            if (model.Coin != null)
            {
                Badge.Off = model.Coin.Off;
                Badge.SetDetail();
                // With a discount, the recorded price is the discounted final count instead of the
                // gem cost, while the label still shows the gem cost.
                price = model.Coin.Off.FinalCount;
            }
            else
            {
                Badge.gameObject.SetActive(false);
            }
            // An entry is added on every call.
            ValueUtility.Instance.ShopPrices.Add(new PriceViewModel
            {
                ItemId = model.CoinConfig.Id,
                Price = price,
                Type = OnSaleType.Coin
            });
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : "+e.Message+" In "+gameObject.name+" Stack Is : "+e.StackTrace);
        }
    }

    protected override void OnInitialize()
    {
        transform.localScale      = new Vector3(1, 1, 1);
        try
        {
            CoinImage.sprite  = Resources.LoadAll<Sprite>(StaticValue.SprAddressCoinImage).First(t => t.name == 
                                                                                                        "spr_coin_"+model.CoinConfig.PackName.ToLower());
            Price.text        = model.CoinConfig.Cost.Gem.ToString();
            Count.text        = model.CoinConfig.Count.ToString();
            PriceImage.sprite = Resources.LoadAll<Sprite>(StaticValue.SprAddressCostImage).First(t => t.name == "spr_hud_gem_icon");
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
        }

    }

    public void OnBuyCoin()
    {
        Message.Send(StaticValue.PopUpInShop, new BuyCoinMessage() { Coin = model });
    }
}
