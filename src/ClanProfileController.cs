/*
 * Shows a clan's profile panel and lets the player join or leave the clan, open its settings or
 * message its members. A ClanProfileClicked message reaches SetDetail. SetDetail stores the
 * message for ClamReload replays, sets the buttons from the player's post and clan, and asks
 * ClanService for the full clan. When the service answers, it fills the labels and member rows.
 * The click handlers act on the model set there, so they assume SetDetail has run at least once.
 * Joining and leaving hide the panel first, and they update the cached player only when the
 * service returns 0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class ClanProfileController : Controller<ClanModel>
{
    public GameObject          DonationPerWeek;
    public GameObject          Trophy;
    public GameObject          MembersParent;
    public GameObject          ClanType;
    public GameObject          ReqTrophy;
    public GameObject          CountOfMembers;
    public GameObject          Name;
    public GameObject          Description;
    public GameObject          Fade;
    public GameObject    RequestNotif;
    public string JoinText        = "عضو شدن";
    public string RequestJoinText = "درخواست عضویت";
    public Button        SettingButton;
    public Button        Join;
    public Button        MessageButton;
    public Button        LeaveButton;
    List<GameObject>     gameObjectList;
    /// <summary>
    /// Holds the last message given to SetDetail so Reload can rebuild the panel from it.
    /// </summary>
    ClanProfileMessage   _lastMessage;

    //********************* Start *********************
    void Start()
    {
        gameObjectList = new List<GameObject>();
        // Both listeners stay registered until OnDestroy removes them, so a hidden but existing
        // panel still reacts to profile clicks and reloads.
        Message.AddListener<ClanProfileMessage>(StaticValue.ClanProfileClicked, SetDetail);
        Message.AddListener(StaticValue.ClamReload, Reload);
    }

    /// <summary>
    /// This replays the last profile message. The message must have arrived before any ClamReload,
    /// or SetDetail receives null and fails on msg.Clan.
    /// </summary>
    void Reload()
    {
        SetDetail(_lastMessage);
    }

    void OnDestroy()
    {
        Message.RemoveListener(StaticValue.ClamReload, Reload);
        Message.RemoveListener<ClanProfileMessage>(StaticValue.ClanProfileClicked, SetDetail);
    }

    /// <summary>
    /// Waits 0.1 seconds, then moves the panel and its Fade overlay to first sibling, which draws
    /// them beneath their siblings, and deactivates both.
    /// </summary>
    IEnumerator HidePanel()
    {
        yield return new
            WaitForSeconds(.1f);
        transform.SetAsFirstSibling();
        gameObject.SetActive(false);
        Fade.transform.SetAsFirstSibling();
        Fade.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fallback for the loading indicator: two seconds after the panel is enabled, the indicator is
    /// hidden whether or not GetAllInfo has answered. The null check allows scenes without that
    /// indicator.
    /// </summary>
    IEnumerator DeactiveLoading()
    {
        yield return new
            WaitForSeconds(2f);
        if (MainSceneContainer.Instance.ClanProfileLoading != null)
        {
            MainSceneContainer.Instance.ClanProfileLoading.SetActive(false);
        }
    }

    //********************* OnClick *********************
    public void JoinOnClick()
    {
        // The panel starts hiding before the request is sent, so it closes whatever the service
        // returns.
        StartCoroutine(HidePanel());
        ShowRequestNotif();
        ClanService.Join(model.ClanId, ValueUtility.Instance.GetPlayer.PlayerId, res =>
        {
            // 0 means the join went through: a Clan click message reopens the clan screen, the
            // player becomes a Member and cached MessageModel entries are deleted. -1 and -2 leave
            // everything as it was.
            switch (res)
            {
                case 0:
                    Message.Send(new ClickMessage{ButtonClickedName = ButtonName.Clan});
                    ValueUtility.Instance.GetPlayer.Post = PostInClan.Member;
                    Model.DeleteAll<MessageModel>();
                    break;
                case -2:
                    break;
                case -1:
                    break;
            }
        }
        );
    }

    public void LeaveClick()
    {
        StartCoroutine(HidePanel());
        ClanService.Leave(ValueUtility.Instance.GetPlayer.PlayerId, res =>
        {
            switch (res)
            {
                // This is the same success path as joining, but the player ends with no clan and a
                // plain "Leave" message is also broadcast.
                case 0:
                    Message.Send(new ClickMessage {ButtonClickedName = ButtonName.Clan});
                    // Clearing the cached clan means later screens see the player as clanless.
                    ValueUtility.Instance.ClanUpate(null);
                    ValueUtility.Instance.GetPlayer.Post = PostInClan.NoClan;
                    Model.DeleteAll<MessageModel>();
                    Message.Send("Leave");
                    break;
                case -2:
                    break;
                case -1:
                    break;
            }
        }
        );
    }

    public void SettingClick()
    {
        // Hands the current model to the settings panel, which listens on ClanSetting.
        Message.Send(StaticValue.ClanSetting, new ClanProfileMessage {Clan = model});
    }

    public void MessageClick()
    {
        // Opens the inbox composer for this clan with the local player as sender; this message
        // fills in nothing else.
        Message.Send(StaticValue.InboxMessageClicked, 
            new InboxMessageMessage
            {
                ClanId = model.ClanId, InboxMessage = new InboxMessagModel
                {
                    Sender = ValueUtility.Instance.GetPlayer.PlayerId
                }
            });
    }

    void ShowRequestNotif()
    {
        // Only Close clans show the request notice, which matches the request label SetDetail puts
        // on the Join button for them; Open and InviteOnly show nothing here.
        if (RequestNotif == null) return;
        switch (model.TypeOfClane)
        {
            case global::ClanType.Open:
                break;
            case global::ClanType.Close:
                RequestNotif.SetActive(true);
                break;
            case global::ClanType.InviteOnly:
                break;
            
        }
    }

    //********************* Set Model Detail *********************

    void SetDetail(ClanProfileMessage msg)
    {
        // The loading indicator stays on until GetAllInfo answers or DeactiveLoading hides it.
        if (MainSceneContainer.Instance.ClanProfileLoading != null)
        {
            MainSceneContainer.Instance.ClanProfileLoading.SetActive(true);
        }
        _lastMessage = msg;
        model        = msg.Clan;
        var player = ValueUtility.Instance.GetPlayer;
        // Join is offered only to players with no clan, whatever clan is being viewed.
        Join.gameObject.SetActive(
            player.Post ==
            PostInClan
                .NoClan);
        // Settings and messaging belong only to the leader viewing their own clan. The message
        // button is shown, but its Button component is enabled only when CanSendInboxMessage
        // returns 1. A null player ClanId is sent as 0.
        if (player.Post == PostInClan.Leader &&  player.ClanId == msg.Clan.ClanId)
        {
            SettingButton.gameObject.SetActive(true);
            MessageButton.gameObject.SetActive(true);
            PlayerService.CanSendInboxMessage(player.PlayerId,player.ClanId==null?0:player.ClanId.Value,
                res =>
                {
                    if (res == 1)
                    {
                        MessageButton.GetComponent<Button>().enabled = true;
                    }
                });
        }
        else
        {
            SettingButton.gameObject.SetActive(false);
            MessageButton.gameObject.SetActive(false);
        }
        // Leave shows for any other post within this same clan; leaders get no leave button here.
        if (player.Post != PostInClan.NoClan && player.Post!=PostInClan.Leader && player.ClanId == msg.Clan.ClanId)
        {
            LeaveButton.gameObject.SetActive(true);
        }
        else
        {
            LeaveButton.gameObject.SetActive(false);
        }
        model = new ClanModel();
        model = msg.Clan;
        // Moves the panel to last sibling so it draws on top of the others.
        this.transform.SetAsLastSibling();
        ClanService.GetAllInfo(model.ClanId, clan =>
        {
            if (MainSceneContainer.Instance.ClanProfileLoading != null)
            {
                MainSceneContainer.Instance.ClanProfileLoading.SetActive(false);
            }
            // The service's clan replaces the model, so later clicks use this fresh data rather
            // than the clan from the message.
            model                                   = clan;
                  // The member count is shown against a fixed limit of 50; for example, 37 members
                  // gives "37 / 50".
                  CountOfMembers.GetComponent<Text>().text  = model.CountOfMemebers + " / 50";
                  Description.GetComponent<RtlText>().text  = model.Description;
                  ClanType.GetComponent<RtlText>().text     = ValueUtility.Instance.PersianCardName(model.TypeOfClane.ToString());
                  ReqTrophy.GetComponent<Text>().text       = model.ReTtrophy.ToString();
                  Name.GetComponent<RtlText>().text         = model.Title;
                  DonationPerWeek.GetComponent<Text>().text = model.DonaitionPerWeek.ToString();
                  Trophy.GetComponent<Text>().text          = model.AverageTrophy.ToString();
                  Message.Send(StaticValue.ClanProfileImageSet, new FlagMessage {ClanImage = model.ClanImage});
            // Members are ranked by trophy, highest first, and numbered from 1 in that order:
            // trophies 1200, 900 and 700 get Number 1, 2 and 3. Old rows are destroyed before new
            // ones are made, and Unity's Destroy takes effect at the end of the frame.
            var members = model.Members.OrderByDescending(t => t.Trophy).ToList();
            int count   = 0;
            foreach (Transform child in MembersParent.transform)
                Destroy(child.gameObject);
            foreach (var member in members)
            {
                count++;
                member.Number = count;
                var ctrl = Instantiate<ClanMemberController>(StaticValue
                                                  .PrefAddressCalnMember,
                                             member, MembersParent.transform);
                // Forces unit scale on each new row, whatever scale the instantiation left it
                // with.
                ctrl.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            }
            // For InviteOnly, the Join button keeps whatever label it had before.
            switch (model.TypeOfClane)
            {
                case global::ClanType.Open:
                    Join.GetComponentInChildren<RtlText>().text = JoinText;
                    break;
                case global::ClanType.Close:
                    Join.GetComponentInChildren<RtlText>().text = RequestJoinText;
                    break;
                case global::ClanType.InviteOnly:
                    break;
                
            }
        }
        );
    }
    private void OnEnable()
    {
      // Each time the panel is enabled, a new two-second timer starts.
      StartCoroutine(DeactiveLoading());
    }

    protected override void OnInitialize()
    {
    }
}
