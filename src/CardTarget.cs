/// <summary>
/// Three values in declared order: Ground = 0, AirGround = 1, Building = 2.
/// </summary>
public enum CardTarget
{
    Ground,
    AirGround,
    Building
}
