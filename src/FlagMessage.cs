using CodeControl;

/// <summary>
/// A clan image to show, and where it is shown.
/// </summary>
public class FlagMessage : Message
{
    public ClanImageLocation SenderLocatin;
    public ClanImageModel ClanImage;
}
