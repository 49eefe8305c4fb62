/*
 * Shows the local player's clan summary (name, average trophies, member count) or a no-clan state,
 * and counts down until the player may request cards again. Clan info and the next-request time
 * are fetched through ClanService with SetClanInfo and SetNextReq as callbacks. Fetches start on
 * initialize, on Clan or ChatClan click messages, and after a request through the hook installed
 * on ClanController in Awake. SetNextReq arms the countdown that Update ticks once per second.
 * SetClanInfo stores the clan globally and broadcasts its flag for ClanImageController instances
 * to pick up.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeControl;
using System;
using SimpleJson;
using RTLTMPro;

public class ClanInfoController : Controller<ClanModel>
{

    #region UI_Fields
    public RtlText clanName;
    public Text clantrophy, onlineCount, NextRequestTime;
    public RtlText NextReqBtnTime;
    public RtlText NextReqBtnText;
    public Text NoClanText;
    public Button ReqCard, ClanInfo;
    public GameObject CardList, CreateClan, ChatClan, ChatBox, NextRequestMessage;
    #endregion

    #region Variables
    /// <summary>
    /// Cleared when a click starts a fetch and set again at the end of SetClanInfo, so repeated
    /// clicks while a fetch is outstanding do not start another.
    /// </summary>
    bool getInfo = true;
    bool getNextReq = true;
    bool clanclick;
    bool startTimer;
    private int lastClanId;
    private int i;
    /// <summary>
    /// Remaining seconds before the next card request is allowed, derived from ticks in SetNextReq
    /// and lowered by one per displayed second in Update.
    /// </summary>
    private double NextReq;
    /// <summary>
    /// Seconds accumulated since the last countdown tick; reset to zero only when a tick is shown.
    /// </summary>
    private float delta;
    #endregion

    #region Buttom
    /// <summary>
    /// ClanId 0 is treated as no clan, so the profile message is sent only for a real clan.
    /// </summary>
    public void ProfileClanOnclick()
    {
        if (model != null && model.ClanId != 0)
            Message.Send(StaticValue.ClanProfileClicked, new ClanProfileMessage { Clan = model });
    }
    public void CreateCalnClick()
    {
        Message.Send(StaticValue.CreateClan);
    }
    public void ChatClicked()
    {
        Message.Send(StaticValue.ShowClan, new BoolMessage { Bool = true });
        clanclick = true;
    }
    private void JoinCallBack(int result)
    {
        print(result);
    }

    public void OnJoinButtonClick()
    {
    }


    public void OnSearchbuttomClick()
    {
        Message.Send(StaticValue.ShowClan, new BoolMessage { Bool = false });
        clanclick = false;
    }

    public void ButtomRequestDnoatOnClick()
    {
        Message.Send(new ClickMessage { ButtonClickedName = ButtonName.RequestCard });
    }


    #endregion

    #region EventMethod 

    protected override void OnInitialize()
    {
        ClanService.GetClanInfo(ValueUtility.Instance.GetPlayer.PlayerId, SetClanInfo);
    }

    #region Awake , Start , Update
    /// <summary>
    /// Starts with an empty model so button handlers can read it before any fetch returns. The hook
    /// is assigned by replacement on ClanController, so the most recently awakened instance is the
    /// one whose SetNextReq receives refreshes.
    /// </summary>
    void Awake()
    {
        Message.AddListener<ClickMessage>(MsgClick);
        model = new ClanModel();
        ClanController.AfterRequst = () => ClanService.GetNextRequstTime(ValueUtility.Instance.GetPlayer.PlayerId, SetNextReq);
    }
    /// <summary>
    /// Clicks are ignored while this object is inactive; only Clan and ChatClan clicks can start a
    /// fetch.
    /// </summary>
    private void MsgClick(ClickMessage click)
    {
        if (gameObject.active)
        {
            if (click.ButtonClickedName == ButtonName.Clan || click.ButtonClickedName == ButtonName.ChatClan)
            {
                if (getInfo)
                {
                    getInfo = false;
                    PlayerModel myPlayer = ValueUtility.Instance.GetPlayer;
                    ClanService.GetClanInfo(myPlayer.PlayerId, SetClanInfo);
                    ClanService.GetNextRequstTime(myPlayer.PlayerId, SetNextReq);
                }
                clanclick = true;
                return;
            }
            else
            {
                clanclick = false;
                return;
            }
        }
    }

    void OnDestroy()
    {
        Message.RemoveListener<ClickMessage>(MsgClick);
    }
    /// <summary>
    /// Once at least a second has accumulated, shows NextReq as hours, minutes and seconds, then
    /// counts down by one; for example, NextReq 3725 shows 01:02:05. When fewer than one second
    /// remains, SetNextReq(0) stops the timer and restores the request button.
    /// </summary>
    void Update()
    {
        delta += Time.deltaTime;
        if (startTimer && NextReq >= 1 && delta >= 1f)
        {
            delta = 0;
            NextRequestTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", TimeSpan.FromSeconds(NextReq).Hours, TimeSpan.FromSeconds(NextReq).Minutes, TimeSpan.FromSeconds(NextReq).Seconds);
            NextReq--;
        }
        else if (startTimer && NextReq < 1)
            SetNextReq(0);
    }
    #endregion
    /// <summary>
    /// Set Next Reques For Clan Send
    /// </summary>
    /// <param name="ticks"></param>
    private void SetNextReq(long ticks)
    {
        // Ticks are TimeSpan ticks of 100 ns, so 36,000,000,000 ticks become 3600 seconds. Zero
        // re-enables the request button, hides the countdown and moves the timer text to the front
        // of its siblings. Any other value does the reverse and starts the countdown. Exceptions
        // here are swallowed without logging.
        try
        {
            if (ticks == 0)
            {
                NextRequestMessage.SetActive(false);
                ReqCard.enabled = true;
                NextReqBtnTime.gameObject.SetActive(false);
                NextReqBtnText.gameObject.SetActive(true);
                startTimer = false;
                NextRequestTime.transform.SetAsFirstSibling();
            }
            else
            {
                NextRequestMessage.SetActive(true);
                ReqCard.enabled = false;
                NextReqBtnTime.gameObject.SetActive(true);
                NextReqBtnText.gameObject.SetActive(false);
                NextReq = TimeSpan.FromTicks(ticks).TotalSeconds;
                startTimer = true;
                NextRequestTime.transform.SetAsLastSibling();
            }
        }
        catch (Exception) { }
    }
    /// <summary>
    /// در فراخوانی اول و زمان قبول یا لغو شدن درخواست ارسالی باید صدا زده شود
    /// </summary>
    /// <param name="clan"></param>
    private void SetClanInfo(ClanModel clan)
    {
        // A null clan means the player has none: the clan button is disabled, the global clan is
        // cleared, and the create-clan prompt is sent and shown.
        if (clan == null)
        {
            if (ClanInfo != null)
                ClanInfo.interactable = false;
            Message.Send(StaticValue.ShowClan, new BoolMessage { Bool = false });
            ValueUtility.Instance.ClanUpate(null);
            clanclick = false;
            Message.Send(StaticValue.CreateClan);
            CreateClan.SetActive(true);
            if (clanName != null) clanName.text = "عضو قبیله ای نیستی";
            if (onlineCount != null) onlineCount.text = "-";
            if (clantrophy != null) clantrophy.text = "-";
            // The four visibility toggles are applied only together; if any reference is
            // unassigned, none of them change and the object's name is logged.
            if (ReqCard != null && ChatBox != null && ClanInfo != null && NoClanText != null)
            {
                ReqCard.gameObject.SetActive(false);
                ChatBox.SetActive(false);
                ClanInfo.gameObject.SetActive(false);
                NoClanText.gameObject.SetActive(true);
            }
            else
            {
                Debug.LogError("Null refremce in : " + gameObject.name);
            }
        }
        else
        {
            if (ReqCard != null && ChatBox != null && ClanInfo != null && NoClanText != null)
            {
                ReqCard.gameObject.SetActive(true);
                ChatBox.SetActive(true);
                ClanInfo.gameObject.SetActive(true);
                NoClanText.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError("Null refremce in : " + gameObject.name);
            }
            if (ClanInfo != null)
                ClanInfo.interactable = true;
            CreateClan.SetActive(false);
            // Stores the clan globally before the flag is broadcast below.
            ValueUtility.Instance.ClanUpate(clan);// set user clan In static value

            GetComponent<Transform>().SetAsLastSibling();
            if (lastClanId == 0 || lastClanId == clan.ClanId)
            {
                Message.Send(StaticValue.ShowClan, new BoolMessage { Bool = true });
            }
            else
            {
                Message.Send(StaticValue.ShowClan, new BoolMessage { Bool = true, SecondBool = true });
            }

            model = clan;
            if (clanName != null)
            {
                clanName.text = model.Title;
            }
            else
            {
                StaticValue.LogErrorAAK(" clanName is not set ", gameObject, "ClanInfoController", "SetClanInfo", "222");
            }
            clantrophy.text = model.AverageTrophy.ToString();
            // Member count is shown against a fixed capacity of 50, as in ClanItemController.
            onlineCount.text = model.CountOfMemebers + " / 50";

            // Received by ClanImageController.SetClanImage; only instances under its listed parent
            // names apply this image.
            Message.Send(StaticValue.SetClanImage, new FlagMessage { ClanImage = model.ClanImage });

        }
        // Re-armed for both outcomes so the next click can fetch again.
        getInfo = true;
    }

    #endregion

}
