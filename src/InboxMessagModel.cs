using CodeControl;

/// <summary>
/// An inbox message: a clan message written by a player or a push message from the server.
/// </summary>
public class InboxMessagModel : Model
{
    public InboxMessagModel()
    {

    }
    public long MessageId { get; set; }
    public int Sender { get; set; }
    public string Title { get; set; }
    public string MessageText { get; set; }
    public PushMessageModel PushMessage { get; set; }
}
