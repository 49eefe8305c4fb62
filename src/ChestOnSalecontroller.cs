/*
 * Fills in one chest tile in the shop and passes the chest on to the purchase popup. SetDetail
 * writes the chest id into the tile's PlayMaker FSM and sets the image, the localized title and
 * the discount badge. It also records the price to charge in the shared ShopPrices list.
 * OnBuyChest sends the model on the PopUpInShop channel, where ChestPopUpController.SetDetail
 * picks it up.
 */
using System;
using CodeControl;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChestOnSalecontroller : Controller<ClientChestOnSaleModel>
{
    public GameObject ChestImage;
    public GameObject ChestPrice;
    public GameObject PriceImage;
    public Text Title;
    public OffController Badge;


    /// <summary>
    /// Wraps the controller's model, so callers can assign a chest without going through
    /// initialization.
    /// </summary>
    public ClientChestOnSaleModel Chest
    {
        get { return this.model; }
        set { this.model = value; }
    }

    /// <summary>
    /// Holds the gem price that SetDetail records. It starts as the list price and is replaced by
    /// the discounted final count when an offer exists.
    /// </summary>
    int price = 0;

    public void SetDetail()
    {
        this.gameObject.GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt(StaticValue.PopUpId).Value = model.ChestConfig.Id;
        this.ChestImage.GetComponent<Image>().sprite =
            Resources.LoadAll<Sprite>(StaticValue.SprAddressChestImage)
                .FirstOrDefault(t => t.name == "spr_chest_" + this.model.ChestConfig.Type.ToString().ToLower());
        this.ChestPrice.GetComponent<Text>().text = model.ChestConfig.UnitPrice.Gem.ToString();
        this.price = model.ChestConfig.UnitPrice.Gem;
        // A non-null model.Chest marks an active offer. For example, a list price of 100 with a
        // FinalCount of 70 records 70 and shows the badge, while the price label still shows 100.
        if (model.Chest != null)
        {
            this.Badge.Off = this.model.Chest.Off;
            this.Badge.SetDetail();
            price = this.model.Chest.Off.FinalCount;
        }
        else
        {
            this.Badge.gameObject.SetActive(false);
        }

        string chestType = this.model.ChestConfig.Type.ToString();


        // The localization key is the chest type followed by "_ch". This is the same key the
        // purchase popup uses for its title.
        this.Title.gameObject.GetComponent<PersianTextScript>().SetText(ValueUtility.Instance.PersianCardName(chestType + "_ch"), false);


        // Every call adds a new entry and removes none, so calling SetDetail twice for the same
        // chest leaves two price entries.
        ValueUtility.Instance.ShopPrices.Add(new PriceViewModel() {ItemId = this.model.ChestConfig.Id, Price = this.price, Type = OnSaleType.Chest});
    }

    protected override void OnInitialize()
    {
        this.transform.localScale = new Vector3(1f, 1f, 1f);

        this.ChestImage.GetComponent<Image>().sprite = Resources.LoadAll<Sprite>(StaticValue.SprAddressChestImage).First(t => t.name == "spr_chest_" + this.model.ChestConfig.Type.ToString().ToLower());
        this.ChestPrice.GetComponent<Text>().text = this.model.ChestConfig.UnitPrice.Gem.ToString();
        // Sets the raw enum name. SetDetail later replaces it with the localized name.
        this.Title.text = this.model.ChestConfig.Type.ToString();
        this.PriceImage.GetComponent<Image>().sprite = Resources.LoadAll<Sprite>(StaticValue.SprAddressCostImage).First(t => t.name == "spr_hud_gem_icon");
    }

    public void OnBuyChest()
    {
        Message.Send(StaticValue.PopUpInShop, new BuyChestMessage() {Chest = this.model});

    }
}
