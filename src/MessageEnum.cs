/// <summary>
/// Members take the implicit values 0 to 4 in declaration order.
/// </summary>
public enum MessageEnum
{
    ChatMessage,
    Donation,
    RequestJoin,
    InMemeber,
    OutMember
}
