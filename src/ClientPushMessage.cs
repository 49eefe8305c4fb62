/*
 * Wraps a PushMessageModel with an id and a ShowNumber count; it holds data only.
 */
using CodeControl;



public class ClientPushMessage
{
    public ClientPushMessage()
    {

    }

    public int Id { get; set; }
    public PushMessageModel Message { get; set; }
    public int ShowNumber { get; set; }
}
