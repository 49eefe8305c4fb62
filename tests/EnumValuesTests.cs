/*
 * Checks that GetTroopSpeed turns each TroopSpeed into a per-second speed, rising from 1 for Slow
 * to 4.8 for VeryFast.
 */
using Xunit;

public class EnumValuesTests
{
    [Fact]
    public void FasterTroopSpeedsMoveFurtherEachSecond()
    {
        Assert.Equal(1f, EnumValues.GetTroopSpeed(TroopSpeed.Slow));
        Assert.Equal(2.5f, EnumValues.GetTroopSpeed(TroopSpeed.Medium));
        Assert.Equal(3.7f, EnumValues.GetTroopSpeed(TroopSpeed.Fast));
        Assert.Equal(4.8f, EnumValues.GetTroopSpeed(TroopSpeed.VeryFast));
    }
}
