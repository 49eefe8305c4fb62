/*
 * Draws one row of a player ranking list from its PlayerModel and, when clicked, broadcasts that
 * model as OnePlayerClicked for the profile panel to show.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class PlayerItemController : ObjectController<PlayerModel>
{
    public ClanImageController ClanImage;
    public RtlText ClanName;
    public RtlText PlayerName;
    public Text Rank;
    public Text Trophy;
    public Text SeasonTrophy;
    public Text ChangeRank;
    public Text Exp;
    public Image Up;
    public Image Down;
    public Image Equal;
    public Image ImgSeasonTrophy;
    public Button BtnSeasonTropy;
    public override PlayerModel Model
    {
        get;
        set;
    }
    public void OnItemClick()
    {
        Message.Send(StaticValue.OnePlayerClicked, new PlayerChangeMessage { Player = Model });
    }
    public override void SetDetail()
    {
        Rank.text = Model.Rank.ToString();
        Trophy.text = Model.Trophy.ToString();
        ClanName.text = Model.ClanName;
        PlayerName.text = Model.Name;
        ClanImage.Image = Model.ClanImage;
        // Exactly one arrow is active, chosen by the sign of ChangeRank, and the text shows its
        // magnitude: -4 gives the Down arrow and "4".
        Equal.gameObject.SetActive(Model.ChangeRank == 0);
        Up.gameObject.SetActive(Model.ChangeRank > 0);
        Down.gameObject.SetActive(Model.ChangeRank < 0);
        ChangeRank.text = Mathf.Abs(Model.ChangeRank).ToString();
        Exp.text = Model.Level.ToString();
        // Only the user's own row is tinted. Other rows keep the Image's existing colour.
        if (Model.PlayerId == ValueUtility.Instance.GetPlayer.PlayerId)
            GetComponent<Image>().color = new Color(0.6f, 1f, 0.4f, 1);
        if (SeasonTrophy != null)
        { SeasonTrophy.text = Model.SeasonTrophy.ToString(); }
        if (ImgSeasonTrophy != null)
        {
            // The fill is SeasonTrophy / 15000, so 7500 fills half. Unity's fillAmount clamps
            // values to 0..1.
            ImgSeasonTrophy.fillAmount = Model.SeasonTrophy / 15000f;
        }
        if (BtnSeasonTropy != null && Model.PlayerId == ValueUtility.Instance.GetPlayer.PlayerId)
        {
            // The reset button is toggled only on the user's own row, shown from 15000 season
            // trophies upward. On other rows it is left untouched.
            BtnSeasonTropy.gameObject.SetActive(Model.SeasonTrophy >= 15000);
        }
    }


}
