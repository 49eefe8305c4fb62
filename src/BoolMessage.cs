using CodeControl;

/// <summary>
/// A pair of switches.
/// </summary>
public class BoolMessage : Message
{
    public bool Bool;
    public bool SecondBool;
}
