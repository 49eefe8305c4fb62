public enum ArenaThreeCondition
{
    // Starts at 1 so that an unset condition is not Present.
    Present = 1
}
