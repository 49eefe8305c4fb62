/*
 * Works out the purchase prices for one card on sale in the player's shop. The shop entry is found
 * by CardId. Its CardName is matched in the card config to get a rarity, and the rarity picks the
 * ShopCardConfig price model. From TotalPurchased it derives a unit price and two bulk steps, each
 * with a count and a price from StaticValue.PriceFormola. It then sends the card on
 * StaticValue.PopUpInShop and fires Success. Any failed First lookup lands in the catch and fires
 * Failed.
 */
using HutongGames.PlayMaker;
using System;
using System.Linq;
using UnityEngine;
using CodeControl;


public class GetShopData : FsmStateAction
{
    [RequiredField]
    public FsmInt CardId;
    public FsmInt StepOneCount;
    public FsmInt StepOnePrice;
    public FsmInt StepTwoPrice;
    public FsmInt StepTowCount;
    public FsmInt UnitPrice;
    public FsmEvent Success;
    public FsmEvent Failed;

    public override void OnEnter()
    {
        try
        {
            var card = ValueUtility.Instance.GetPlayer.Shop.Cards.First(t => t.ClientCardsOnSaleModelId == CardId.Value);
            var realCard = ValueUtility.Instance.Config.CardsConfig.AllCards.First(c => c.CardName == card.Card.CardName);

            var priceModel = ValueUtility.Instance.Config.ShopCardConfig.First(t => t.Rarity == realCard.Rarity);

            // The unit price grows by one base coin price per earlier purchase: coin × (1 +
            // TotalPurchased), e.g. coin 2 with 3 purchased gives 8.
            UnitPrice.Value = priceModel.UnitPrice.Coin + (card.TotalPurchased * priceModel.UnitPrice.Coin);

            // Once purchases reach StepTwoCount, nothing is left to buy in steps, so counts become
            // 0 and prices Int32.MaxValue.
            if (card.TotalPurchased >= priceModel.StepTwoCount)
            {
                StepOneCount.Value = 0;
                StepTowCount.Value = 0;

                StepOnePrice.Value = Int32.MaxValue;
                StepTwoPrice.Value = Int32.MaxValue;
            }
            else
            {

                // When the remaining amount (StepTwoCount − TotalPurchased) is no more than
                // StepOneCount, both steps offer exactly the remaining amount. For example,
                // StepTwoCount 10, 7 purchased and StepOneCount 5 leave 3 for each step.
                if (priceModel.StepOneCount >= priceModel.StepTwoCount - card.TotalPurchased)
                {
                    StepOnePrice.Value = StaticValue.PriceFormola(priceModel.StepTwoCount - card.TotalPurchased, priceModel.UnitPrice.Coin, card.TotalPurchased);
                    StepOneCount.Value = priceModel.StepTwoCount - card.TotalPurchased;
                    StepTowCount.Value = priceModel.StepTwoCount - card.TotalPurchased;
                    StepTwoPrice.Value = StaticValue.PriceFormola(priceModel.StepTwoCount - card.TotalPurchased, priceModel.UnitPrice.Coin, card.TotalPurchased);
                }
                else
                {

                    // Otherwise step one offers StepOneCount and step two offers the whole
                    // remaining amount, both priced from the current TotalPurchased.
                    StepOnePrice.Value = StaticValue.PriceFormola(priceModel.StepOneCount, priceModel.UnitPrice.Coin, card.TotalPurchased);
                    StepOneCount.Value = priceModel.StepOneCount;
                    StepTowCount.Value = priceModel.StepTwoCount - card.TotalPurchased;
                    StepTwoPrice.Value = StaticValue.PriceFormola(priceModel.StepTwoCount - card.TotalPurchased, priceModel.UnitPrice.Coin, card.TotalPurchased);
                }


            }
            // The message carries the shop entry and goes out before Success, only on the path
            // where all lookups succeeded.
            Message.Send(StaticValue.PopUpInShop, new BuyCardMesaage() { Card = card });

            Fsm.Event(Success);
        }
        catch (Exception e)
        {
            Fsm.Event(Failed);
        }

        base.OnEnter();
    }
}
