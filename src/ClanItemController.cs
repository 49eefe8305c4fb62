/*
 * Fills one clan row of a list from its ClanModel: title, members out of 50, average trophies,
 * rank and flag, with the flag redrawn through the ClanImageController Image setter. Exactly one
 * of Up, Down or Equal is shown, chosen by the sign of ChangeRank; a ChangeRank of -2 shows only
 * Down.
 */
using System;
using CodeControl;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClanItemController : ObjectController<ClanModel>
{

    public RtlText ClanName;
    public ClanImageController ClanImage;
    public Text MemebersCount, Trophy, Rank;
    public Image Up, Down, Equal;
    public override ClanModel Model { get; set; }


    public override void SetDetail()
    {
        ClanName.text = Model.Title;
        MemebersCount.text = string.Format("{0} / {1}", Model.CountOfMemebers, 50);
        Trophy.text = Model.AverageTrophy.ToString();
        Rank.text = Model.Rank.ToString();
        ClanImage.Image = Model.ClanImage;

        try
        {
            Equal.gameObject.SetActive(Model.ChangeRank == 0);
            Up.gameObject.SetActive(Model.ChangeRank > 0);
            Down.gameObject.SetActive(Model.ChangeRank < 0);
        }
        catch (Exception Ex)
        {
            Debug.LogError("Error Message Is : " + Ex.Message + " In " + gameObject.name + " Stack Is : " + Ex.StackTrace);
        }
    }

}
