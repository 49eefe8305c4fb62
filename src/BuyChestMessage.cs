using CodeControl;

/// <summary>
/// A chest on sale was picked in the shop.
/// </summary>
public class BuyChestMessage : Message
{
    public ClientChestOnSaleModel Chest;
}
