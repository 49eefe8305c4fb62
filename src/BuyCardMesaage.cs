using CodeControl;

/// <summary>
/// A card on sale was picked in the shop.
/// </summary>
public class BuyCardMesaage : Message
{
    public ClientCardsOnSaleModel Card;
}
