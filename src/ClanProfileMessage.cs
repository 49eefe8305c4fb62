using CodeControl;

/// <summary>
/// A clan was picked.
/// </summary>
public class ClanProfileMessage : Message
{
    public ClanModel Clan;
}
