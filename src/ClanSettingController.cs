/*
 * Edits an existing clan's description, type, minimum trophy and image, and sends the changes to
 * ClanService. A ClanSetting message or a model change runs SetDetail, which fills the form from
 * the clan, snapshots its image into CloneImage and disables the name field. Input and toggle
 * handlers copy the player's edits into private fields. OnSaveChangeButtomClicked validates those
 * fields, writes them to the model and updates the clan. On success the cached player gets the new
 * name and image and PlayerUpdate broadcasts them; on failure the player's image is set back to
 * the snapshot.
 */
using System;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class ClanSettingController : Controller<ClanModel>
{
    string            clanName           = string.Empty;
    string            clanDescription;
    int               clanMinTrophy;
    ClanType          typeOfClan;
    bool              minTrophy;
    ClanImageModel    CloneImage;
    public GameObject FlagPanel;
    public GameObject Name;
    public GameObject Description;
    public GameObject MinTrophy;
    public GameObject MinTrophyToggle;
    public GameObject WarningText;
    public Toggle     Open;
    public Toggle     Close;
    public Button     createButton;
    FlagMessage       flag;
    public ClanImageController ClanImage;
    public static bool     createClan;

    protected override void OnInitialize()
    {
    }

    public void OnEndEditNameInput(InputField input)
    {
        clanName = input.text.Trim();
    }

    public void OnEndEditDescriotionInput(InputField input)
    {
        clanDescription = input.text.Trim();
    }

    public void OnEndEditMinTrophyInput(InputField input)
    {
        // A failed parse stores 0, which the save check rejects when the minimum trophy option is
        // on.
        Int32.TryParse(input.text.Trim(), out clanMinTrophy);
    }

    public void OnSaveChangeButtomClicked()
    {
        // The save goes through only with a name of 3 to 20 characters after trimming, plus a
        // value above 0 if the minimum trophy option is on. For example, "ab" or a minimum of 0
        // shows the warning and nothing is sent.
        if (clanName              == null || (minTrophy && clanMinTrophy <= 0 || clanName.Trim().Length < 3 ||
            clanName.Trim().Length > 20))
        {
            WarningText.SetActive(true);
            return;
        }
        else
        {
            model.Description = clanDescription;
            // With the option off, the requirement is stored as 0.
            model.ReTtrophy   = minTrophy ? clanMinTrophy : 0;
            model.Title       = clanName;
            model.TypeOfClane = typeOfClan;
            // The edited image keeps the ImageId captured when the panel opened, while its other
            // fields come from the image controller.
            ClanImage.Image.ImageId = CloneImage.ImageId;
            model.ClanImage   = ClanImage.Image;
            ClanService.UpdateClan(model, result =>
            {
                print(result);
                // Any result of 0 or more counts as success.
                if (result >= 0)
                {
                    ValueUtility.Instance.GetPlayer.ClanImage = model.ClanImage;
                    ValueUtility.Instance.GetPlayer.ClanName  = model.Title;
                    PlayerUpdate();
                    return;
                }
                // On failure only the player's cached image is set back to the snapshot; the model
                // keeps the edited values.
                ValueUtility.Instance.GetPlayer.ClanImage = CloneImage;
            }
            );
        }
    }

    /// <summary>
    /// Broadcasts the updated player and clan image, notifies the image model's observers, and
    /// moves the panel to first sibling so it draws beneath the others. An exception from
    /// NotifyChange is printed and does not stop the panel from moving back.
    /// </summary>
    public void PlayerUpdate()
    {
        Message.Send(StaticValue.PlayerChanged,
            new PlayerChangeMessage {Player = ValueUtility.Instance.GetPlayer});
        Message.Send(StaticValue.SetClanImage, new FlagMessage {ClanImage = model.ClanImage});
        try
        {
            model.ClanImage.NotifyChange();
        }
        catch (System.Exception e)
        {
            print(e.Message);
        }
        transform.SetAsFirstSibling();
    }

    public void OnCloseClanTypeCheckedChange(bool b)
    {
        // Turning Close on selects the Close type and clears Open; turning it off switches Open
        // back on, so one of the pair stays selected.
        if (Close.isOn)
        {
            typeOfClan    = ClanType.Close;
            Open.isOn     = false;
            print(typeOfClan);
            return;
        }
        Open.isOn = true;
    }

    protected override void OnModelChanged()
    {
        // Any change notification on the model rebuilds the form from it.
        SetDetail(new ClanProfileMessage{Clan = model});
        base.OnModelChanged();
    }

    public void OnOpenClanTypeCheckedChange(bool b)
    {
        if (Open.isOn)
        {
            typeOfClan    = ClanType.Open;
            Close.isOn    = false;
            print(typeOfClan);
            return;
        }
        Close.isOn = true;
    }


    public void OnMinTrophyCheckedChange(bool b)
    {
        // The flag flips on every call and ignores b, so it matches the toggle only while each
        // change of the toggle calls this method exactly once.
        if (minTrophy)
        {
            minTrophy = false;
        }
        else
        {
            minTrophy = true;
        }
        print(minTrophy);
    }

    void Start()
    {
        model = new ClanModel();
        flag  = new FlagMessage();
        Message.AddListener<ClanProfileMessage>(StaticValue.ClanSetting, SetDetail);
    }

    void OnDestroy()
    {
        Message.RemoveListener<ClanProfileMessage>(StaticValue.ClanSetting, SetDetail);
        Message.RemoveListener<FlagMessage>(StaticValue.ClanImageChangeInCreateClan, ClanImageChangeInCreateClan);
    }

    void ClanImageChangeInCreateClan(FlagMessage msg)
    {
        flag = msg;
    }

    //********************* Set Model Detail *********************
    void SetDetail(ClanProfileMessage msg)
    {
        this.transform.SetAsLastSibling();
        model = new ClanModel();
        model = msg.Clan;
        // A separately built copy of the current image, with 0 and a single space in place of a
        // missing image. It is used to restore the player's image if the save fails.
        CloneImage = new ClanImageModel
        {
            ImageId = model.ClanImage == null ? 0 : model.ClanImage.ImageId,
            Border = model.ClanImage == null ? " " : model.ClanImage.Border,
            Color  = model.ClanImage== null ?  " " :model.ClanImage.Color, 
            Image  = model.ClanImage== null ?  " " :model.ClanImage.Image
        };
        // The cached player and the image controller both receive the clan's image here; the save
        // sends the image controller's version.
        ValueUtility.Instance.GetPlayer.ClanImage = model.ClanImage;
        ClanImage.Image                          = model.ClanImage;
        if (model.TypeOfClane == ClanType.Open)
        {
            Open.isOn = true;
        }
        else
        {
            Close.isOn = true;
        }
        // The minimum trophy toggle and field are set only when the clan has a requirement above
        // 0; otherwise they keep their current state.
        if (model.ReTtrophy > 0)
        {
            MinTrophyToggle.GetComponent<Toggle>().isOn = true;
            MinTrophy.GetComponent<InputField>().text    = model.ReTtrophy.ToString();
        }
        Name.GetComponent<InputField>().text        = model.Title;
        Description.GetComponent<InputField>().text = model.Description;
        clanName                                    = model.Title;
        clanDescription                             = model.Description;
        // The name is shown but cannot be edited; clanName still takes the current title, so the
        // save check passes on it.
        Name.GetComponent<InputField>().enabled     = false;
        flag.ClanImage                              = msg.Clan.ClanImage;
    }

    void Update()
    {
    }
}
