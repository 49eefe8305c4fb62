/// <summary>
/// Speed class of a troop, which GetTroopSpeed maps to a walking speed.
/// </summary>
public enum TroopSpeed
{
    Slow,
    Medium,
    Fast,
    VeryFast
}
