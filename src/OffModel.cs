using CodeControl;

/// <summary>
/// A discount on a shop item: a fixed cost or a percentage, for Duration hours.
/// </summary>
public class OffModel : Model
{
    public OffModel()
    {

    }
    public bool Active { get; set; }
    public CostType Type { get; set; }
    public CostModel Cost { get; set; }
    public float OffPercentage { get; set; }
    public float Duration { get; set; }
    /// <summary>
    /// Seconds, set by the client from Duration and the purchase date.
    /// </summary>
    public int TimeRemaining { get; set; }
    public int FinalCount { get; set; }

    public string GooglePostfixStoreId { get; set; }
    public string ApplePostfixStoreId { get; set; }
    public string CafebazaarPostfixStoreId { get; set; }
    public string MyketStoreId { get; set; }
    public string SamanKishId { get; set; }
}
