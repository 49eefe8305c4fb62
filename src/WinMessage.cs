using CodeControl;

/// <summary>
/// A battle ended; Crowns is the number of crowns won.
/// </summary>
public class WinMessage : Message
{
    public int Crowns;
}
