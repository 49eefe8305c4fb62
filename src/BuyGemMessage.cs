using CodeControl;

/// <summary>
/// A gem pack on sale was picked in the shop.
/// </summary>
public class BuyGemMessage : Message
{
    public ClientGemOnSaleModel Gem;
}
