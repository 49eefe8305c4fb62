/// <summary>
/// One shop price entry: item id, price and sale type, which GetShopPrice matches on.
/// </summary>
public class PriceViewModel
{
    public PriceViewModel()
    {
    }

    public int ItemId { get; set; }

    public int Price { get; set; }
    public OnSaleType Type { get; set; }
}
