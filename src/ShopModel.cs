using System.Collections.Generic;
using CodeControl;

/// <summary>
/// The player's shop: packages, cards, chests, coins and gems on sale.
/// </summary>
public class ShopModel : Model
{
    public ShopModel()
    {

    }
    public List<ClientPackageModel> CurrentPackage { get; set; }
    public List<ClientCardsOnSaleModel> Cards { get; set; }
    public List<ClientChestOnSaleModel> Chests { get; set; }
    public List<ClientCoinsOnsaleModel> Coins { get; set; }
    public List<ClientGemOnSaleModel> Gems { get; set; }
}
