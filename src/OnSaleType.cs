/// <summary>
/// Gem and Package are paid with money before Buy; the others skip that step.
/// </summary>
public enum OnSaleType
{
    Card,
    Chest,
    Coin,
    Gem,
    Package
}
