using CodeControl;

/// <summary>
/// The player changed, or a player was picked.
/// </summary>
public class PlayerChangeMessage : Message
{
    public PlayerModel Player;
}
