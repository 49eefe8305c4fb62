/// <summary>
/// A coin pack sold in the shop for gems.
/// </summary>
public class ShopCoinConfigModel
{
    public ShopCoinConfigModel()
    {

    }
    public int Id { get; set; }
    public string PackName { get; set; }
    public int Count { get; set; }
    public int Order { get; set; }
    public CostModel Cost { get; set; }
}
