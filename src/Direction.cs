/// <summary>
/// Two values in declared order: LEFT = 0 and RIGHT = 1.
/// </summary>
public enum Direction
{
    LEFT,
    RIGHT
}
