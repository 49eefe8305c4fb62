/*
 * Records a card on offer to the client together with its OffModel, an optional GetDate and a
 * running TotalPurchased count.
 */
using CodeControl;
using System;


public class ClientCardsOnSaleModel : Model
{
    public ClientCardsOnSaleModel()
    {
    }
    public int ClientCardsOnSaleModelId { get; set; }
    public OffModel Off { get; set; }
    public CardModel Card { get; set; }
    public DateTime? GetDate { get; set; }
    public int TotalPurchased { get; set; }
}
