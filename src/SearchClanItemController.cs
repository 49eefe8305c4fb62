/*
 * Draws one clan in the search results: member count, average trophy, title and clan image.
 * Clicking it sends ClanProfileClicked with the whole ClanModel. SetDetail runs once at
 * initialize, and OnModelChanged rewrites the texts when the model changes.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class SearchClanItemController : Controller<ClanModel>
{
    public GameObject ClanImage;
    public GameObject CountOfMember;
    public GameObject Trophy;
    public GameObject Name;

    protected override void OnInitialize()
    {
        SetDetail();
    }
    protected override void OnModelChanged()
    {
        // The Text components are looked up on each change, so each of these objects must carry
        // one.
        CountOfMember.GetComponent<UnityEngine.UI.Text>().text = model.CountOfMemebers.ToString();
        Trophy.GetComponent<UnityEngine.UI.Text>().text = model.AverageTrophy.ToString();
        // The existing image model is told it changed, and the image controller is not assigned
        // again here.
        model.ClanImage.NotifyChange();
        // A missing RtlText is only logged, so the other fields are still written.
        var nameComponent = Name.GetComponent<RtlText>();
        if (nameComponent != null)
        {
            nameComponent.text = model.Title;
        }
        else
        {
            Debug.LogError("Rtl Component Not set On Name in  SearchClanItemController Game ObjecName is : " + gameObject.name);
        }
        base.OnModelChanged();
    }

    public void ClanClicked()
    {
        // The full model is sent, while PlayerContoller sends a ClanModel holding only the id.
        Message.Send(StaticValue.ClanProfileClicked, new ClanProfileMessage { Clan = model });
    }

    public void SetDetail()
    {
        CountOfMember.GetComponent<UnityEngine.UI.Text>().text = model.CountOfMemebers.ToString();
        Trophy.GetComponent<UnityEngine.UI.Text>().text = model.AverageTrophy.ToString();
        var nameComponent = Name.GetComponent<RtlText>();
        if (nameComponent != null)
        {
            nameComponent.text = model.Title;
        }
        else
        {
            Debug.LogError("Rtl Component Not set On Name in  SearchClanItemController Game ObjecName is : " + gameObject.name);
        }

        // GetComponentInChildren also checks ClanImage itself. If no controller is found, the
        // image is not set.
        var imageController = ClanImage.GetComponentInChildren<ClanImageController>();
        if (imageController != null)
        {
            imageController.Image = model.ClanImage;
        }
    }
}
