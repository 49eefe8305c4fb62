public static class TroopSpeedExtensions
{
    /// <summary>
    /// Walking speed of the troop speed class, as EnumValues.GetTroopSpeed gives it.
    /// </summary>
    public static float GetTroopSpeed(this TroopSpeed troopSpeed)
    {
        return EnumValues.GetTroopSpeed(troopSpeed);
    }
}
