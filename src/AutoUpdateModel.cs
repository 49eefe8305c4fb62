/// <summary>
/// The data server's update notice; the client reads nothing from it.
/// </summary>
public class AutoUpdateModel
{
}
