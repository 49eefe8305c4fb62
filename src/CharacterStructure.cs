/// <summary>
/// Two values in declared order: Blood = 0 and Mechanical = 1.
/// </summary>
public enum CharacterStructure
{
    Blood,
    Mechanical
}
