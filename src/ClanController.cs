/*
 * Runs the clan chat panel. While the panel is in view and no request is pending, it polls
 * ClanService about every 3 seconds for messages newer than the highest id it holds. ShowMessage
 * is the callback for each poll. It appends the results to the model and creates one view per
 * shown message, chosen by type and sender. It then scrolls to the bottom and allows the next
 * poll. The static view flag, switched by ShowClan and click messages, controls whether polling
 * runs. The panel also sends chat text and card donation requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class ClanController : Controller<ClanModel>
{
    public RectTransform ParentListMessages;

    public Scrollbar Scroll;

    public InputField InputText;
    private bool mustBeDelete;
    /// <summary>
    /// Static, so every instance shares it. Polling only happens while it is true.
    /// </summary>
    public static  bool view = false;

    /// <summary>
    /// Callback passed with donation sends. It is static, so whoever sets it last decides what runs
    /// after every donation.
    /// </summary>
    public static Action AfterRequst { get; set; }

    public void ShowMessage(List<MessageModel> messagesList)
    {
        try
        {
            if (this.model.Messages == null)
            {
                this.model.Messages = new List<MessageModel>();
            }
            // Received messages are kept even when Show is false, so they still count toward the
            // highest id used by the next poll.
            this.model.Messages.AddRange(messagesList);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Message Is : " + ex.Message + " In " + gameObject.name + " Stack Is : " + ex.StackTrace);
        }

        foreach (MessageModel message in messagesList)
        {
            // Only messages with Show set get a view. Hidden ones are stored without a view.
            if (message.Show)
            {
                switch (message.MessageType)
                {
                    case MessageEnum.InMemeber:
                        this.SetInMemberMMessage(message);
                        break;
                    case MessageEnum.ChatMessage:
                        this.SetChatMessage(message);
                        break;
                    case MessageEnum.OutMember:
                        this.SetOutMemberMessage(message);
                        break;
                    case MessageEnum.Donation:
                        this.SetDonationMessage(message);
                        break;
                    case MessageEnum.RequestJoin:
                        this.SetJoinRequestMessage(message);
                        break;
                    default:
                        break;
                }
            }
            // Forcing a canvas update before the scroll change makes the layout include the new
            // entry. The position 0 then pins the view to the bottom, and the second update
            // applies it.
            Canvas.ForceUpdateCanvases();
            gameObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 0;
            Canvas.ForceUpdateCanvases();
        }
        // Allows polling again now that the reply has been handled. GetNewMessge turned it off.
        this.canPoll = true;
    }

    void SetJoinRequestMessage(MessageModel messageModel)
    {
        var controller = Controller.Instantiate<JoinRequestMessageController>(StaticValue.PrefAddressJoinRequestMessage, messageModel, ParentListMessages);
        controller.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    void SetInMemberMMessage(MessageModel messageModel)
    {
        var controller = Controller.Instantiate<ChatMessageController>(StaticValue.PrefAddressChatMessage, messageModel, ParentListMessages);
        controller.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    void SetOutMemberMessage(MessageModel messageModel)
    {
        var controller = Controller.Instantiate<ChatMessageController>(StaticValue.PrefAddressChatMessage, messageModel, ParentListMessages);
        controller.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    void SetDonationMessage(MessageModel messageModel)
    {
        var controller = Controller.Instantiate<DonateMessageController>(StaticValue.PrefAddressDonateMessage, messageModel, ParentListMessages);
        controller.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
    void SetChatMessage(MessageModel messageModel)
    {
        // Messages are compared by PlayerId, so the player's own chat lines use the "my message"
        // prefab and everyone else's use the other one.
        if (messageModel.Sender.PlayerId == ValueUtility.Instance.GetPlayer.PlayerId)
        {
            var controller = Controller.Instantiate<ChatMessageController>(StaticValue.PrefAddressMyChatMessage, messageModel, ParentListMessages);
            controller.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            var controller = Controller.Instantiate<ChatMessageController>(StaticValue.PrefAddressAnotherChatMessage, messageModel, ParentListMessages);
            controller.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Becomes false while a poll request is pending, so only one request is in flight at a time.
    /// </summary>
    private bool canPoll = false;
    private bool _fadeActived = false;
    public GameObject Fade;
    private PlayerModel _me;

    void Awake()
    {
        // Awake creates the model so that polling and the listeners have a list to work with
        // before any initialization.
        this.model = new ClanModel();

        this.model.Messages = new List<MessageModel>();
        
        this.canPoll = true;

        Message.AddListener<CardMessage>(StaticValue.Donate, this.OnSelectCardDonat);
        Message.AddListener("Leave", ClearMessages);
        Message.AddListener<BoolMessage>(StaticValue.ShowClan, ReceivedMsg);
        Message.AddListener<ClickMessage>(ReceivedClickMsg);

    }

    /// <summary>
    /// Plays the fade's Show trigger once, keeps it for 3 seconds, then plays Hide and deactivates
    /// the object.
    /// </summary>
    IEnumerator ShowFade()
    {
        if (!_fadeActived && Fade != null)
        {
            this._fadeActived = true;
            this.Fade.SetActive(true);
            Fade.GetComponentInChildren<Animator>().SetTrigger("Show");
        }
        yield return new WaitForSeconds( 3f);
        if (_fadeActived && Fade != null)
        {
            Fade.GetComponentInChildren<Animator>().SetTrigger("Hide");
        }
        Fade.SetActive(false);
    }

    private void FadeDeactive()
    {
        if (_fadeActived && Fade != null)
        {
            Fade.GetComponentInChildren<Animator>().SetTrigger("Hide");
        }
        Fade.SetActive(false);
    }

    /// <summary>
    /// Pressing the clan button starts the fade, and any other button hides it. Any button other
    /// than the clan chat button also turns view off, which stops polling.
    /// </summary>
    void ReceivedClickMsg(ClickMessage click)
    {

        if (click.ButtonClickedName == ButtonName.Clan)
        {

            this.StartCoroutine(this.ShowFade());

        }
        else
        {
            this.FadeDeactive();
        }
        if (click.ButtonClickedName != ButtonName.ChatClan)
        {
            ClanController.view = false;
        }
    }

    /// <summary>
    /// The SecondBool flag clears the stored messages before showing the panel. Making the panel
    /// the last sibling draws it on top, and making it the first sibling pushes it behind the
    /// others.
    /// </summary>
    void ReceivedMsg(BoolMessage msg)
    {
        if (msg.Bool)
        {
            if( msg.SecondBool)
            {
                this.ClearMessages();
            }
            ClanController.view = true;
            GetComponent<RectTransform>().SetAsLastSibling();
        }
        else
        {
            ClanController.view = false;
            GetComponent<RectTransform>().SetAsFirstSibling();
        }
    }

    void OnDestroy()
    {
        Message.RemoveListener<CardMessage>(StaticValue.Donate, this.OnSelectCardDonat);
        Message.RemoveListener<CardMessage>("Donat", this.OnSelectCardDonat);
        Message.RemoveListener("Leave", ClearMessages);
        Message.RemoveListener<BoolMessage>(StaticValue.ShowClan, ReceivedMsg);
        Message.RemoveListener<ClickMessage>(ReceivedClickMsg);

    }

    /// <summary>
    /// Only the list is replaced and existing message views are left in place. Because the list is
    /// now empty, the next poll asks from id 0.
    /// </summary>
    void ClearMessages()
    {
        this.model.Messages = new List<MessageModel>();
    }
    void OnSelectCardDonat(CardMessage card)
    {
        MessageModel message = new MessageModel()
        {
            MessageType = MessageEnum.Donation,
            Title = this.InputText.text,
            Clan = ValueUtility.Instance.GetPlayer.ClanId ?? 0,
            Sender = ValueUtility.Instance.GetPlayer,
            CardRequested = card.Card,
            Show = true
        };

        ClanService.SendMessageClan(message, AfterRequst);
        ClanController.view = true;

    }

    void GetNewMessge()
    {
        if (ValueUtility.Instance.GetPlayer != null)
        {
            // Asks for messages after the highest id held. For example, stored ids 12, 15 and 14
            // request from 15, and an empty list requests from 0.
            ClanService.GetClanMessage(ValueUtility.Instance.GetPlayer.ClanId, (model.Messages??new List<MessageModel>()).Count > 0 ? this.model.Messages.Max( t => t.MessageId)   :0, ValueUtility.Instance.GetPlayer.PlayerId, this.ShowMessage);
        }
    }

    /// <summary>
    /// Starts above the 3-second threshold, so the first frame with polling allowed and the panel
    /// in view polls at once.
    /// </summary>
    private float pollTimer = 5f;

    void Update()
    {
        // The timer keeps counting while the panel is hidden, so reopening the panel after more
        // than 3 seconds polls straight away.
        pollTimer += Time.deltaTime;

        if (canPoll && view)
        {
            if (pollTimer > 3f)
            {
                pollTimer = 0;
                this.canPoll = false;
                this.GetNewMessge();
            }
        }
    }

    public void ButtomSendMessagOnClick()
    {
        // Input made only of whitespace is ignored. The untrimmed text is what gets sent.
        if (string.IsNullOrEmpty(this.InputText.text.Trim()) == true)
        {
            return;
        }

        MessageModel message = new MessageModel()
        {
            MessageType = MessageEnum.ChatMessage,
            Title = this.InputText.text,
            Clan = ValueUtility.Instance.GetPlayer.ClanId ?? 0,
            Sender = ValueUtility.Instance.GetPlayer,
            Show = true
        };

        // No callback is given and nothing is added locally, so the sent line appears only if a
        // later poll returns it.
        ClanService.SendMessageClan(message, null);
        this.InputText.text = string.Empty;
        mustBeDelete = true;
    }


    protected override void OnInitialize()
    {
        this.model.Messages = new List<MessageModel>();
        // Resets the list and allows polling again, so messages from before initialization are
        // asked for again from id 0.
        this.canPoll = true;
        // A second listener on "Donat" means donations from either the "Donat" or the Donate
        // channel are sent. Both are removed in OnDestroy.
        Message.AddListener<CardMessage>("Donat", this.OnSelectCardDonat);
    }

    
}
