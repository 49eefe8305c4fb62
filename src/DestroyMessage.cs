using CodeControl;

/// <summary>
/// A clan message is done and its row goes.
/// </summary>
public class DestroyMessage : Message
{
    public MessageModel MessageSender;
}
