/// <summary>
/// A package of coins, gems and cards sold for money for Duration hours.
/// </summary>
public class PackageModel
{
    /// <summary>
    /// Leaves every field at its default: PackageType is Default, and Cost, Off and the strings are
    /// null.
    /// </summary>
    public PackageModel()
    {

    }
    public int Id { get; set; }
    public string Title { get; set; }
    public PackageType PackageType { get; set; }
    public CostModel Cost { get; set; }
    public OffModel Off { get; set; }
    public float Duration { get; set; }

    /// <summary>
    /// The card counts are split by rarity, from common to legendary.
    /// </summary>
    public int Coins { get; set; }
    public int Gems { get; set; }
    public int CommonCardsCount { get; set; }
    public int RareCardsCount { get; set; }
    public int EpicCardsCount { get; set; }
    public int LegendaryCardsCount { get; set; }

    /// <summary>
    /// Holds a product id for each store, except SamanKish, which is only a flag.
    /// </summary>
    public string GoogleStoreId { get; set; }
    public string AppleStoreId { get; set; }
    public string CafebazaarStoreId { get; set; }
    public string MyketStoreId { get; set; }
    public bool SamanKish { get; set; }
}
