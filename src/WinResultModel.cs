/// <summary>
/// The server's answer to a finished battle: the chest won, the gold and both trophy changes.
/// </summary>
public class WinResultModel
{
    public WinResultModel()
    {

    }
    public WinChestModel WinChest { get; set; }
    public int GoldCount { get; set; }
    public int POneTrophy { get; set; }
    public int PTwoTrophy { get; set; }
}
