/// <summary>
/// Two values in declared order: gem = 0 and money = 1.
/// </summary>
public enum CostType
{
    gem,
    money
}
