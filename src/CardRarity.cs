/// <summary>
/// Four rarities in declared order, from Common = 0 to Legendary = 3.
/// </summary>
public enum CardRarity
{
    Common,
    Rare,
    Epic,
    Legendary
}
