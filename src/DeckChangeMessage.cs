using CodeControl;

/// <summary>
/// A deck card was swapped for another card.
/// </summary>
public class DeckChangeMessage : Message
{
    public int OldId;
    public int NewId;
}
