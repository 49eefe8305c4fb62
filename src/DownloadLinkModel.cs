/// <summary>
/// A download link held in StaticValue; the client reads nothing from it.
/// </summary>
public class DownloadLinkModel
{
}
