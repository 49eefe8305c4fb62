/// <summary>
/// A push message's title and text.
/// </summary>
public class PushMessageModel
{
    public PushMessageModel()
    {

    }
    public string Title { get; set; }
    public string Text { get; set; }
}
