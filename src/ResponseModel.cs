/// <summary>
/// A server answer with a message to show.
/// </summary>
public class ResponseModel
{
    public ResponseModel()
    {

    }
    public ResponseState Type { get; set; }
    public string Message { get; set; }
}
