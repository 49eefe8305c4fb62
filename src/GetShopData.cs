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

            var price = ValueUtility.Instance.Config.ShopCardConfig.First(t => t.Rarity == realCard.Rarity);

            UnitPrice.Value = price.UnitPrice.Coin + (card.TotalPurchased * price.UnitPrice.Coin);

            if (card.TotalPurchased >= price.StepTwoCount)
            {
                StepOneCount.Value = 0;
                StepTowCount.Value = 0;

                StepOnePrice.Value = Int32.MaxValue;
                StepTwoPrice.Value = Int32.MaxValue;
            }
            else
            {

                if (price.StepOneCount >= price.StepTwoCount - card.TotalPurchased)
                {
                    StepOnePrice.Value = StaticValue.PriceFormola(price.StepTwoCount - card.TotalPurchased, price.UnitPrice.Coin, card.TotalPurchased);
                    StepOneCount.Value = price.StepTwoCount - card.TotalPurchased;
                    StepTowCount.Value = price.StepTwoCount - card.TotalPurchased;
                    StepTwoPrice.Value = StaticValue.PriceFormola(price.StepTwoCount - card.TotalPurchased, price.UnitPrice.Coin, card.TotalPurchased);
                }
                else
                {

                    StepOnePrice.Value = StaticValue.PriceFormola(price.StepOneCount, price.UnitPrice.Coin, card.TotalPurchased);
                    StepOneCount.Value = price.StepOneCount;
                    StepTowCount.Value = price.StepTwoCount - card.TotalPurchased;
                    StepTwoPrice.Value = StaticValue.PriceFormola(price.StepTwoCount - card.TotalPurchased, price.UnitPrice.Coin, card.TotalPurchased);
                }


            }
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
