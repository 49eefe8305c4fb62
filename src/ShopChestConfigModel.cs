/// <summary>
/// A chest sold in the shop for gems.
/// </summary>
public class ShopChestConfigModel
{
    public ShopChestConfigModel()
    {

    }
    public int Id { get; set; }
    public ChestType Type { get; set; }
    public CostModel UnitPrice { get; set; }
    public BaseChestModel Chest { get; set; }
}
