/*
 * Buys one shop item when its PlayMaker state is entered, applies the result to the local player
 * and fires Success or Faield on the target FSM. BuyTypEnum picks the kind of item. Coin, card and
 * chest purchases, and gem or package purchases on a Soomla market, go through ShopService with a
 * callback. On other markets the stored invoice from GetMarketResult is used instead. Each
 * callback adjusts coins or gems, broadcasts PlayerChanged and then raises the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using HutongGames.PlayMaker;
using Soomla;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;

public class Buy : FsmStateAction
{
    /// <summary>
    /// Cast to OnSaleType in OnEnter to choose the purchase branch.
    /// </summary>
    [RequiredField, ObjectType(typeof(OnSaleType))]
    public FsmEnum BuyTypEnum;
    /// <summary>
    /// Passed as the card count to ShopService and to the card price formula; defaults to 1.
    /// </summary>
    public FsmInt CountOfCard = 1;
    [RequiredField]
    public FsmEvent Success;
    [RequiredField]
    public FsmEvent Faield;
    [RequiredField]
    public FsmOwnerDefault TargetFsm;
    [RequiredField]
    public FsmInt StoreItemId;
    /// <summary>
    /// Receives the non-negative amount reported by a gem, coin or card callback.
    /// </summary>
    public FsmInt CountOfResult;
    public FsmGameObject ChestOpening;
    public FsmGameObject PackageOpening;
	public override void OnEnter()
	{
	    try
	    {
	        var typeOfBuy = (OnSaleType) BuyTypEnum.Value;
	        switch (typeOfBuy)
	        {
	                case OnSaleType.Coin:
	                // The callback's Item1 is the amount credited; the trailing 1 is the count
	                // sent to the service.
	                ShopService.Buy(ValueUtility.Instance.GetPlayer.PlayerId, StoreItemId.Value, typeOfBuy, i => GemCoinBuy(i.Item1, typeOfBuy), 1);
	                break;
	                case OnSaleType.Gem:
	                if (InitMarketBehavior.Instance.PublishingMarket.IsSoomlaMarket())
	                {
	                    ShopService.Buy(ValueUtility.Instance.GetPlayer.PlayerId, StoreItemId.Value, typeOfBuy, i => GemCoinBuy(i.Item1, typeOfBuy), 1);
	                }
	                else
	                {
	                    // On non-Soomla markets no service call is made here; the gem amount comes
	                    // from the stored invoice, and a failed lookup has already fired Faield.
	                    InvoiceResult lastResult;
	                    if (GetMarketResult(out lastResult))
	                    {
	                        GemCoinBuy(lastResult.Gem, typeOfBuy);
	                    }
	                }
	                break;
                case OnSaleType.Card:
	                ShopService.Buy(ValueUtility.Instance.GetPlayer.PlayerId, StoreItemId.Value, typeOfBuy, CardBuy, CountOfCard.Value);
	                break;
                case OnSaleType.Chest:
	                // The chest animation starts only if the current arena level's shop config
	                // holds a chest with this id, but BuyChest is called either way.
	                var arenaModel = ValueUtility.Instance.Config.ArenaConfig.FirstOrDefault(t => t.Level == ValueUtility.Instance.GetPlayer.ArenaLevel);
	                if (arenaModel != null)
	                {
	                    var chest = arenaModel.ShopChestConfigs.FirstOrDefault(t => t.Id == StoreItemId.Value);
	                    if (chest != null)
	                        ValueUtility.Instance.StartChestOpening(ChestOpening.Value, chest.Chest.ChestType);
	                }

	                ShopService.BuyChest(ValueUtility.Instance.GetPlayer.PlayerId, StoreItemId.Value, ChestBuy);
	                break;
                case OnSaleType.Package:
	                if (InitMarketBehavior.Instance.PublishingMarket.IsSoomlaMarket())
	                {
	                    ShopService.BuyPackage(ValueUtility.Instance.GetPlayer.PlayerId, StoreItemId.Value,
	                        PackageBuy);
	                }
	                else
	                {
	                    InvoiceResult lastResult;
	                    if (GetMarketResult(out lastResult))
	                        PackageBuy(new Tuple<ClientPackageModel, List<CardModel>>(lastResult.Package, lastResult.PlayerCard));
	                }
	                break;
	            // Other enum values fire no event, so this action leaves the FSM where it is.
	            default:
	                break;
        }
	    }
	    catch (Exception ex)
	    {
	        // Only exceptions thrown while OnEnter itself runs reach here; they are logged and
	        // reported as Faield.
	        Debug.LogError("Error Message Is : " + ex.Message +  " In " + Fsm.GameObject.name  +" Stack Is : " + ex.StackTrace);
            Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Faield);
	    }
	}

    private bool GetMarketResult(out InvoiceResult result)
    {
        // Only SamanKish has a stored result; any other market yields null and so fails.
        result = InitMarketBehavior.Instance.PublishingMarket == StoresName.SamanKish
            ? SamanKishBuyAction.lastResult
            : null;

        // Fires Faield itself on a null result or a non-empty Error, so callers just skip work
        // when this returns false.
        if (result == null || !string.IsNullOrEmpty(result.Error))
        {
            Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Faield);
            return false;
        }
        return true;
    }

    private void PackageBuy(Tuple<ClientPackageModel, List<CardModel>> model)
    {
        // Nothing is applied to the player unless OpenPackage reports success.
        if (ValueUtility.Instance.OpenPackage(PackageOpening.Value, model.Item1))
        {
            ValueUtility.Instance.OpenPackageInClient(model.Item1, model.Item2);
            Message.Send(StaticValue.PlayerChanged,
                new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });
            Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Success);
        }
        else
        {
            Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Faield);
        }
    }

    private void ChestBuy(Tuple<ChestModel, List<CardModel>> model)
	{
        if (ValueUtility.Instance.OpenChest(ChestOpening.Value, model.Item1))
        {
            ValueUtility.Instance.OpenChestInClient(model.Item2);
            // The chest's gem price is deducted locally after its cards are added to the client.
            ValueUtility.Instance.GetPlayer.Gems -= ValueUtility.Instance.GetShopPrice(StoreItemId.Value, OnSaleType.Chest);
			Message.Send(StaticValue.PlayerChanged,
				new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });

			Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Success);
        }
        else
        {
			Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Faield);
		}
	}

	private void CardBuy(Tuple<int, List<CardModel>> j)
	{
        var index = j.Item1;
		// A negative index from the service signals a failed card purchase.
		if (index >= 0)
		{
		    CountOfResult.Value = index;
		    // First throws if no shop card has this id.
		    var card = ValueUtility.Instance.GetPlayer.Shop.Cards.First(t => t.ClientCardsOnSaleModelId == StoreItemId.Value);
		    var cardS = card.Card;
		    ValueUtility.Instance.OpenChestInClient(j.Item2);
		    int price = 0;
		    var priceModel = ValueUtility.Instance.Config.ShopCardConfig.First(cr => cr.Rarity == cardS.Rarity);
		    // The price uses TotalPurchased before the increment on the next line, so swapping
		    // these two lines would change the charge.
		    price = StaticValue.PriceFormola(CountOfCard.Value, priceModel.UnitPrice.Coin, card.TotalPurchased);
		    // The total grows by the returned index, not by CountOfCard.
		    card.TotalPurchased += index;
		    ValueUtility.Instance.GetPlayer.Coins -= price;
		    Message.Send(StaticValue.PlayerChanged,
			    new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });
		    Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Success);
		    // Sent after Success so the store's card list is rebuilt with the new purchase total.
		    Message.Send(StaticValue.ReloadStoreCard);
		}

		else
		{
		    Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Faield);
		}
	}

	private void GemCoinBuy(int i,OnSaleType typeOfBuy)
	{
		// A negative amount means the purchase failed.
		if (i >= 0)
		{
			CountOfResult.Value = i;
			if (typeOfBuy == OnSaleType.Gem)
			{
				ValueUtility.Instance.GetPlayer.Gems += i;
			}
			else
			{
                // For example, a coin pack returning 500 with a gem price of 50 adds 500 coins and
                // removes 50 gems.
                ValueUtility.Instance.GetPlayer.Coins += i;
                ValueUtility.Instance.GetPlayer.Gems -=
		    ValueUtility.Instance.GetShopPrice(StoreItemId.Value, OnSaleType.Coin);
			}
			Message.Send(StaticValue.PlayerChanged,
				new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });

			Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Success);

		}
		else
		{
			Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>().Fsm.Event(Faield);
		}
	}
}
