/// <summary>
/// Result sent at battle end: both player ids, each player's crowns, and the real-time cards as one
/// string.
/// </summary>
public class EndBattleModel
{
    public EndBattleModel()
    {
    }

    public int PlayerOneID { get; set; }
    public int PlayerTwoID { get; set; }
    public int PlayerOneCrown { get; set; }
    public int PlayerTwoCrown { get; set; }
    public string RealTimeCards { get; set; }
}
