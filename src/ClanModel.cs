/*
 * Data holder for a clan: title, description, trophy and donation figures, type, ranking and
 * emblem, plus its messages, admin and member list.
 */
using CodeControl;
using System.Collections.Generic;

public class ClanModel : Model
{
    public ClanModel()
    {
    }
    public int ClanId { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public int AverageTrophy { get; set; }
    public int DonaitionPerWeek { get; set; }
    public int ReTtrophy { get; set; }
    public ClanType TypeOfClane { get; set; }
    /// <summary>
    /// These are virtual navigation properties; CountOfMemebers is a separate stored value and is
    /// not derived from Members here.
    /// </summary>
    public virtual List<MessageModel> Messages { get; set; }
    public virtual PlayerModel Admin { get; set; }
    public virtual List<PlayerModel> Members { get; set; }
    public int CountOfMemebers { get; set; }

    public int OnlineCount { get; set; }

    public ClanImageModel ClanImage { get; set; }

    public int Rank { get; set; }

    public int ChangeRank { get; set; }
}
