/*
 * Pairs a ShopCoinConfigModel with its ShopOffModel for a coin offer, plus an optional GetDate; it
 * holds data only.
 */
using CodeControl;
using System;


public class ClientCoinsOnsaleModel : Model
{
    public ClientCoinsOnsaleModel()
    {
    }
    public int ClientCoinsOnsaleModelId { get; set; }
    public ShopCoinConfigModel CoinConfig { get; set; }
    public ShopOffModel Coin { get; set; }
    public DateTime? GetDate { get; set; }
}
