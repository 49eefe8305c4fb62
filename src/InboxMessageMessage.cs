using CodeControl;

/// <summary>
/// A message to the members of a clan is to be written.
/// </summary>
public class InboxMessageMessage : Message
{
    public int ClanId;
    public InboxMessagModel InboxMessage;
}
