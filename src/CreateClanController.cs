/*
 * Collects the fields of a new clan, checks them and asks ClanService to create the clan for the
 * current player. The CreateClan message brings the panel to the front, and the input and toggle
 * handlers copy the player's edits into private fields. OnCreateButtomClicked runs the checks in
 * order and shows the first failing one in WarningText. On success the returned id becomes the
 * clan's id, the player is cached as its leader, and the panel and its fade overlay are hidden.
 */
using CodeControl;
using UnityEngine.UI;
using UnityEngine;
using System;

public class CreateClanController : Controller<ClanModel>
{
    
    string            clanName   = string.Empty;
    string            clanDescription;
    int               clanMinTrophy;
    ClanType          typeOfClan;
    bool              minTrophy;
    public GameObject FlagPanel;
    public GameObject Name;
    public GameObject Description;
    public GameObject MinTrophy;
    public GameObject MinTrophyToggle;
    public Toggle Open;
    public Toggle Close;
    public Button     createButton;
    public GameObject WarningText;
    FlagMessage       flag;
    public ClanImageController ClanImage;
    public static bool     createClan;
    public GameObject FadePanel;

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
        Int32.TryParse(input.text.Trim(), out clanMinTrophy);
    }

    public void OnCreateButtomClicked()
    {
        // The checks run in this order and stop at the first failure. clanName starts as an empty
        // string, so an untouched name fails the length check rather than this null check. For
        // example, "ab" is 2 characters and is refused, while 3 to 20 characters pass. The last
        // check needs at least 1000 coins.
        if (clanName == null)
        {
            WarningText.GetComponent<RtlText>().text = "اسم کلن خالی است ";
            WarningText.SetActive(true);
            return;
        }
        else if (minTrophy && clanMinTrophy<=0)
        {
           
            WarningText.GetComponent<RtlText>().text = "حداقل تروفی انتخاب شده ولی مقداری وارد نشده";
            WarningText.SetActive(true);
            return;
        }
        else if (clanName.Trim().Length < 3)
        {
            WarningText.GetComponent<RtlText>().text = " اسم کلن نباید کمتر از سه حرف باشد";
            WarningText.SetActive(true);
            return;
        }
        else if (clanName.Trim().Length > 20)
        {
            WarningText.GetComponent<RtlText>().text = " اسم کلن نباید بیشتر از بیست حرف باشد";
            WarningText.SetActive(true);
            return;
        }
        else if (ValueUtility.Instance.GetPlayer.Coins < 1000)
        {
            
             WarningText.GetComponent<RtlText>().text = " شما باید حداقل 1000 سکه داشته باشید برای ساخت قبیله ";
             WarningText.SetActive(true);
            return;
        }
        else
        {
            // The button is disabled while the request is pending, so a second tap does not send
            // another create. The callback re-enables it whatever the result.
            createButton.GetComponent<Button>().enabled = false;
            var cln = new ClanModel
            {
                Description = clanDescription,
                ReTtrophy   = minTrophy ? clanMinTrophy : 0,
                Title       = clanName,
                TypeOfClane = typeOfClan,
                ClanImage  = ClanImage.Image  
            };
            ClanService.CreateClan(cln, result =>
            {
                createButton.GetComponent<Button>().enabled = true;
                print(result);
                // A result of 0 or more is the new clan's id; a negative result shows a server
                // error warning and keeps the panel open.
                if (result >= 0)
                {
                    cln.ClanId = result;
                    ValueUtility.Instance.ClanUpate(cln);
                    ValueUtility.Instance.GetPlayer.Post = PostInClan.Leader;
                    Message.Send(new ClickMessage {ButtonClickedName = ButtonName.Clan});
                    
                    transform.SetAsFirstSibling();
                    gameObject.SetActive(false);
                    FadePanel.transform.SetAsFirstSibling();
                    FadePanel.gameObject.SetActive(false);
                    return;
                }
                WarningText.GetComponent<RtlText>().text = "خطا در سرور مجددا تلاش کنید  ";
                WarningText.SetActive(true);
            }
            , ValueUtility.Instance.GetPlayer.PlayerId);
            
        }
    }

    public void OnCloseClanTypeCheckedChange(bool b)
    {
        // Turning Close on picks the Close type and clears Open; turning it off puts Open back on,
        // which keeps one type selected.
        if (Close.isOn)
        {
            typeOfClan    = ClanType.Close;
            Open.isOn     = false;
            print(typeOfClan);
            return;
            
        }
        Open.isOn = true;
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
        // The flag flips on every call whatever b is, so it tracks the toggle only if each toggle
        // change calls this method exactly once.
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
        print("CreateCaln Start");
        model = new ClanModel();
        flag  = new FlagMessage();
        // Image changes from the flag panel arrive through this listener and replace flag; the
        // clan sent to the service takes its image from ClanImage instead.
        Message.AddListener<FlagMessage>(StaticValue.ClanImageChangeInCreateClan, ClanImageChangeInCreateClan);
        Message.AddListener(StaticValue.CreateClan,CreateClan);
    }

    void OnDestroy()
    {
        Message.RemoveListener<FlagMessage>(StaticValue.ClanImageChangeInCreateClan,ClanImageChangeInCreateClan);
        Message.RemoveListener(StaticValue.CreateClan, CreateClan);
    }

    void ClanImageChangeInCreateClan(FlagMessage msg)
    {
        flag = msg;
    }


    void CreateClan()
    {
        // Shows the name field and brings the panel in front of its siblings; the other fields
        // keep whatever was typed before.
        Name.SetActive(true);
        GetComponent<Transform>().SetAsLastSibling();
    }
}
