/// <summary>
/// Tells whether a GemAndGoldModel reveal is gems or gold.
/// </summary>
public enum GemOrGold
{
    Gem,
    Gold
}
