/*
 * Purchase popup for a shop chest. It is filled in when a BuyChestMessage arrives on the
 * PopUpInShop channel, which ChestOnSalecontroller.OnBuyChest sends. SetDetail writes the chest id
 * into a PlayMaker FSM and sets the labels and the price to charge. BuyClick compares that price
 * with the player's gems. It either starts a gem purchase through MarketUtility, or opens the
 * smallest gem offer that covers the shortfall. The listener is added in Start and removed in
 * OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using CodeControl;

public class ChestPopUpController : Controller<ClientChestOnSaleModel>
{

    public Text Gold;
    public Text EpicCards;
    public Text RareContAtLeast;
    public Text Price;
    public Text Name;
    public Text TotalCard;
    public Text ArenaLevel;
    /// <summary>
    /// Price used by CanBuy. It stays 0 until SetDetail runs, because OnInitialize only sets the
    /// label.
    /// </summary>
    private int _price = 0;
    public Image ChestImage;
    public PlayMakerFSM TargetFsm;
    public string ItemIdName = "CardId";
    protected override void OnInitialize()
    {
        // Unlike SetDetail, the counts here carry an "X " prefix and the name uses the type
        // without the "_ch" suffix.
        this.Gold.text = this.model.ChestConfig.Chest.GoldFrom + " - " + this.model.ChestConfig.Chest.GoldTo;
        this.EpicCards.text = "X " + this.model.ChestConfig.Chest.EpicGuaranteed;
        this.TotalCard.text = "X " + this.model.ChestConfig.Chest.TotalCards;
        this.RareContAtLeast.text = "X " + this.model.ChestConfig.Chest.RareGuaranteed;
        this.Price.text = this.model.ChestConfig.UnitPrice.Gem.ToString();
        
        this.Name.gameObject.GetComponent<PersianTextScript>().SetText(ValueUtility.Instance.PersianCardName(this.model.ChestConfig.Type.ToString()), false);
        this.ArenaLevel.gameObject.GetComponent<PersianTextScript>().SetText("آرنا  " + this.model.ChestConfig.Chest.ArenaLevel, false);
        
    }

    void SetDetail(BuyChestMessage chest)
    {
        // Looks for the FSM on this object first, then in its children, and keeps the first one
        // found for later messages.
        if (TargetFsm == null)
        {
            this.TargetFsm = GetComponent<PlayMakerFSM>();
            if (TargetFsm == null)
            {
                this.TargetFsm = GetComponentInChildren<PlayMakerFSM>();
            }

        }
        TargetFsm.FsmVariables.GetFsmInt(ItemIdName).Value = chest.Chest.ChestConfig.Id;


        // Replaces the model with the chest from the message, so BuyClick later buys whichever
        // chest was selected last.
        this.model = chest.Chest;
        this.Gold.text = this.model.ChestConfig.Chest.GoldFrom + " - " + this.model.ChestConfig.Chest.GoldTo;
        this.EpicCards.text = this.model.ChestConfig.Chest.EpicGuaranteed.ToString();
        this.TotalCard.text = this.model.ChestConfig.Chest.TotalCards.ToString();
        this.RareContAtLeast.text = this.model.ChestConfig.Chest.RareGuaranteed.ToString();
        // When an offer exists, its final count is charged and shown instead of the list gem
        // price.
        this._price = this.model.Chest != null ? this.model.Chest.Off.FinalCount : this.model.ChestConfig.UnitPrice.Gem;
        this.Price.text = this._price.ToString();
        this.Name.gameObject.GetComponent<PersianTextScript>().SetText(ValueUtility.Instance.PersianCardName(this.model.ChestConfig.Type.ToString() + "_ch"), false);
        this.ArenaLevel.gameObject.GetComponent<PersianTextScript>().SetText("میدان نبرد  " + this.model.ChestConfig.Chest.ArenaLevel, false);
    }

    public void BuyClick()
    {
        if (this.CanBuy())
        {
            // The final argument 0 and the empty first argument are passed as they are. Success
            // and Fail are called back when the purchase ends.
            MarketUtility.BeginPurchase(string.Empty, this.model.ChestConfig.Id,
            ProductType.Gem, OnSaleType.Chest, this.Success, this.Fail, 0);
        }
    }

    void Success()
    {

        // Moves the popup and its parent to the back of their siblings before hiding them both.
        transform.parent.transform.SetAsFirstSibling();
        this.transform.SetAsFirstSibling();

        this.gameObject.SetActive(false);
        this.transform.parent.gameObject.SetActive(false);
    }

    void Fail()
    {
    }


    bool CanBuy()
    {
        // A price equal to the player's gems is allowed. Only a strictly higher price blocks the
        // purchase.
        var gems = ValueUtility.Instance.GetPlayer.Gems;

        if (this._price > gems)
        {
            NotEnough(gems, this._price);
            return false;
        }
        return true;
    }

    void NotEnough(int gems, int gemsNeeded)
    {
        // Offers are sorted by CountInt, and the first one that covers the shortfall is taken. For
        // example, with 30 gems and a price of 100 the shortfall is 70, and offers of 50, 80 and
        // 500 pick 80. If no offer is large enough, nothing happens.
        var gemOffer = MainSceneContainer.Instance.GemOnSaleControllers.OrderBy(x => x.CountInt).FirstOrDefault(x => x.CountInt >= (gemsNeeded - gems));

        if (gemOffer != null)
        {
           gemOffer.Onclick();
        }
    }

    void Start()
    {
        Message.AddListener<BuyChestMessage>(StaticValue.PopUpInShop, this.SetDetail);

    }


    void OnDestroy()
    {
        Message.RemoveListener<BuyChestMessage>(StaticValue.PopUpInShop, this.SetDetail);
    }
}
