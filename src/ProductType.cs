/// <summary>
/// Kind of money purchase given to BeginMarketPurchase: a gem pack or a package.
/// </summary>
public enum ProductType
{
    Gem,
    Package
}
