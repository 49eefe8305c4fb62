/*
 * Displays one sale package and runs its purchase. SetDetail must run before PackageOnclick. It
 * resolves TargetFsm, pushes item data into the state machine, fills the contents labels and picks
 * the store product id for the current market. For an active discount it also computes the
 * discounted price and remaining time and forwards them to the OffController. PackageOnclick
 * starts the purchase, whose Success or Fail callback sends a result event to the state machine.
 * Update runs a purchase timeout and refreshes the countdown label each frame.
 */
using System;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class PackageOnSaleController : Controller<ClientPackageModel>
{
    #region game Object

    public GameObject titile;
    public GameObject Gold;
    public GameObject Gem;
    public GameObject Rare;
    public GameObject Epic;
    public GameObject Common;
    public GameObject TimeRemaining;
    public GameObject Cost;
    public GameObject Legendary;
    public OffController Off;

    #endregion
    public PlayMakerFSM TargetFsm;

    public ClientPackageModel Pack {
        get { return model; }
        set { model = value; }
    }

    private string _itemId;
    private bool _buyStarted;

    private float _deltaTime;

    public string CardIdName = "CardId";
    public string ItemID = "ItemID";
    public string ItemCategory = "ItemCategory";
    public string ItemName = "ItemName";
    public string ItemPrice = "ItemPrice";

    private int TimeRemainingF;
    private int price;
   
	public void SetDetail()
	{
		try
		{
			if (TargetFsm == null)
			{
				TargetFsm = GetComponent<PlayMakerFSM>();
				if (TargetFsm == null)
				{
					TargetFsm = GetComponentInChildren<PlayMakerFSM>();
				}
			}

			// ItemPrice receives the full Money cost, before any discount is applied below.
			TargetFsm.FsmVariables.GetFsmInt(CardIdName).Value = model.ClientPackageModelId;
			TargetFsm.FsmVariables.GetFsmString(ItemName).Value = model.Package.Id.ToString();
			TargetFsm.FsmVariables.GetFsmString(ItemCategory).Value = "Package";
			TargetFsm.FsmVariables.GetFsmInt(ItemPrice).Value = model.Package.Cost.Money;
		}
		catch (Exception e)
		{
			Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
		}

		titile.GetComponent<RtlText>().text = model.Package.Title;
		try
		{
			// Zero counts show as "-"; the same rule applies to the card counts below.
			Gold.GetComponent<Text>().text = model.Package.Coins == 0 ? "-" : model.Package.Coins.ToString();
			Gem.GetComponent<Text>().text = model.Package.Gems == 0 ? "-" : model.Package.Gems.ToString();

		}
		catch (Exception e)
		{
			Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);

		}
		Legendary.GetComponent<Text>().text = model.Package.LegendaryCardsCount == 0 ? "-" : model.Package.LegendaryCardsCount.ToString();
		Rare.GetComponent<Text>().text = model.Package.RareCardsCount == 0 ? "-" : model.Package.RareCardsCount.ToString();
		Epic.GetComponent<Text>().text = model.Package.EpicCardsCount == 0 ? "-" : model.Package.EpicCardsCount.ToString();
		Common.GetComponent<Text>().text = model.Package.CommonCardsCount == 0 ? "-" : model.Package.CommonCardsCount.ToString();


		price = model.Package.Cost.Money;
		// Money is divided by ten with integer division before display: 50000 shows as 5000 after
		// the prefix, and 25 shows as 2.
		Cost.GetComponent<Text>().text = model.Package.Cost.Money == 0 ? "-" : "نﺎﻣﻮﺗ" + (model.Package.Cost.Money / 10);

		try
		{
			// Picks the product id for the market the build publishes to; for SamanKish, _itemId
			// keeps whatever value it already had.
			switch (InitMarketBehavior.Instance.PublishingMarket)
			{
				case StoresName.GooglePlay:
					_itemId = model.Package.GoogleStoreId;
					break;
				case StoresName.AppStore:
					_itemId = model.Package.AppleStoreId;
					break;
				case StoresName.Cafebazaar:
					_itemId = model.Package.CafebazaarStoreId;
					break;
				case StoresName.Myket:
					_itemId = model.Package.MyketStoreId;
					break;
				case StoresName.SamanKish:
					break;
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
		}

		// A discounted product id is the base id plus a per-market postfix, so this must follow
		// the switch above.
		if (model.Package.Off != null && model.Package.Off.Active)
		{
			try
			{
				switch (InitMarketBehavior.Instance.PublishingMarket)
				{
					case StoresName.GooglePlay:
						_itemId += model.Package.Off.GooglePostfixStoreId;
						break;
					case StoresName.AppStore:
						_itemId += model.Package.Off.ApplePostfixStoreId;
						break;
					case StoresName.Cafebazaar:
						_itemId += model.Package.Off.CafebazaarPostfixStoreId;
						break;
					case StoresName.Myket:
						_itemId += model.Package.Off.MyketStoreId;
						break;
					case StoresName.SamanKish:
						break;
				}

				model.Package.Off.Type = CostType.money;
				if (model.Package.Off.Cost != null)
				{
					price = model.Package.Off.FinalCount = model.Package.Off.Cost.Money;
				}
				else
				{
					// Percentage path example: Money 1000 and OffPercentage 0.2 give offAmount 200
					// and a price of 800. The cast truncates, so 999 * 0.2 = 199.8 gives 199.
					var orginalcost = model.Package.Cost.Money;

					var offAmount = (int)(orginalcost * model.Package.Off.OffPercentage);

					price = model.Package.Off.FinalCount = orginalcost - offAmount;
				}
				// Remaining time is the duration in hours minus the hours elapsed since GetDate,
				// converted to seconds. Duration 24 with 10.5 hours elapsed gives 13.5 hours, or
				// 48600.
				model.Package.Off.TimeRemaining =
					(int)(TimeSpan.FromHours(model.Package.Off.Duration -
					(ValueUtility.Instance.TimeNow - model.GetDate.Value).TotalHours).TotalSeconds);


				if (Off != null)
				{
					Off.OPrice = model.Package.Cost.Money;
					Off.Off = model.Package.Off;
					Off.SetDetail();
				}

				// ItemID reaches the state machine only on this discounted path.
				TargetFsm.FsmVariables.GetFsmString(ItemID).Value = _itemId;

			}
			catch (Exception e)
			{
				Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
			}
		}



	}
	#region MonoBehaviour Method

	protected override void OnInitialize()
	{

	}

	public void PackageOnclick()
{
	TargetFsm.SendEvent("PurchaseBegin");
	_buyStarted = true;
	// Success and Fail both clear _buyStarted, which stops the timeout in Update.
	MarketUtility.BeginPurchase(_itemId, model.ClientPackageModelId, ProductType.Package, OnSaleType.Package, Success, Fail);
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
	void Update()
	{

		#region Timer


		if (_buyStarted)
		{
			_deltaTime += Time.deltaTime;
			// If no result arrives within five seconds of the purchase start,
			// MarketUtility.SetFadeDeactive is called. The counter is reset only here.
			if (_deltaTime > 5)
			{
				_buyStarted = false;
				MarketUtility.SetFadeDeactive();
				_deltaTime = 0;
			}
		}

		try
		{
			// Reads model.TimeRemaining as ticks and shows its hours, minutes and seconds parts
			// unpadded; the hours part excludes whole days. Default packages show no timer.
			if (model != null && model.Package.PackageType != PackageType.Default)
				TimeRemaining.GetComponent<Text>().text = TimeSpan.FromTicks(model.TimeRemaining).Hours + " : " + TimeSpan.FromTicks(model.TimeRemaining).Minutes + " : " + TimeSpan.FromTicks(model.TimeRemaining).Seconds;
			else
				TimeRemaining.GetComponent<Text>().text = string.Empty;
		}
		catch (Exception e)
		{
			Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
		}
		#endregion
	}
	#endregion
}
