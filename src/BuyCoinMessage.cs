using CodeControl;

/// <summary>
/// A coin pack on sale was picked in the shop.
/// </summary>
public class BuyCoinMessage : Message
{
    public ClientCoinsOnsaleModel Coin;
}
