using CodeControl;

/// <summary>
/// A battle ended; NumberOne is the crowns won.
/// </summary>
public class WinMessage : Message
{
    public int NumberOne;
}
