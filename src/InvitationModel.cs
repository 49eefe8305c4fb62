/// <summary>
/// Plain record of one invited player: ids, level, name, the invite progress and how much of it has
/// been claimed as prizes.
/// </summary>
public class InvitationModel
{
    public InvitationModel()
    {
    }

    public int InvitationModelId { get; set; }
    public int InvitedPlayerId { get; set; }
    public int PlayerLevel { get; set; }
    public string PlayerName { get; set; }
    public int ClaimedPrizeProgress { get; set; }
    public int InviteProgress { get; set; }
}
