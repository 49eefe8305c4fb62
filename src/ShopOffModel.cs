/// <summary>
/// Links a shop config item to its current discount.
/// </summary>
public class ShopOffModel
{
    public ShopOffModel()
    {

    }
    public int ShopItemId { get; set; }
    public OffModel Off { get; set; }
}
