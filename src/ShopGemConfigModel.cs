/// <summary>
/// A gem pack sold for money, with its product id in each store.
/// </summary>
public class ShopGemConfigModel
{
    public ShopGemConfigModel()
    {

    }
    public int Id { get; set; }
    public string PackName { get; set; }
    public int Count { get; set; }
    public int Order { get; set; }
    public CostModel Cost { get; set; }

    public string GoogleBaseStoreId { get; set; }
    public string AppleBaseStoreId { get; set; }
    public string CafebazaarBaseStoreId { get; set; }
    public string MyketStoreId { get; set; }
    public string SamanKishId { get; set; }
}
