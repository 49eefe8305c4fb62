/*
 * Shows one clan member row from a PlayerModel and reports clicks on it. OnInitialize writes
 * trophies, level, post, number, weekly donations and name into the Text or RtlText components of
 * the linked objects. The post's string form is passed through
 * ValueUtility.Instance.PersianCardName, and a click sends the member's model under
 * StaticValue.OnePlayerClicked.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;
public class ClanMemberController : Controller<PlayerModel> {

    public GameObject Trophy;
    public GameObject Level;
    public GameObject Donated;
    public GameObject Name;
    public GameObject Post;
    public GameObject Number;

    // Use this for initialization
    protected override void OnInitialize()
    {
        SetDetail();
    }
    public void MemberOnClick() {
        Message.Send(StaticValue.OnePlayerClicked, new PlayerChangeMessage { Player = model });
    }
    void SetDetail()
    {
        Trophy.GetComponent<Text>().text = model.Trophy.ToString();
        Level.GetComponent<Text>().text = model.Level.ToString();
        Post.GetComponent<RtlText>().text = ValueUtility.Instance.PersianCardName(model.Post.ToString());
        Number.GetComponent<Text>().text = model.Number.ToString();       
        Donated.GetComponent<Text>().text = model.DonationPerWeek.ToString();
        // A missing RtlText on the name object is logged with this object's name instead of
        // throwing.
        var nameText = Name.GetComponent<RtlText>();
        if (nameText != null)
        {
            nameText.text = model.Name;
        }
        else
        {
            Debug.LogError("Rtl Component Not set On Name in Clan MemberItem Game ObjecName is : " + gameObject.name);
        }
    }

}
