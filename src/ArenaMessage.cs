using CodeControl;

/// <summary>
/// An arena was picked for its info popup.
/// </summary>
public class ArenaMessage : Message
{
    public ArenaModel Arena;
}
