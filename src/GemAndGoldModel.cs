using CodeControl;

/// <summary>
/// Gems or gold revealed from a chest, with the player's total.
/// </summary>
public class GemAndGoldModel : Model
{
    public GemOrGold Type { get; set; }
    public int Count { get; set; }
    public int TotalCount { get; set; }
}
