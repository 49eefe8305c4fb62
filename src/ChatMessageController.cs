/*
 * Shows one clan chat entry by putting text on its label according to the message type. Join and
 * leave notices show the title as it is. Chat messages show the sender's name, a line break, and
 * the title passed through StaticValue.TextCutter with a limit of 40. Donation, join-request and
 * unknown types leave the label unchanged.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class ChatMessageController : CodeControl.Controller<MessageModel>
{
    public RtlText text;
    public RtlText SendrName;

    public void OnMessageClicked()
    {
    }

    void DeleteMessage()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnInitialize()
    {
        // ClanController builds join and leave notices and chat messages from this class's
        // prefabs. It builds donations and join requests with other controllers.
        switch (this.model.MessageType)
        {
            case MessageEnum.InMemeber:
                this.text.text = this.model.Title;
                break;
            case MessageEnum.ChatMessage:
                this.text.text = this.model.Sender.Name + " : \n" + StaticValue.TextCutter(this.model.Title, 40) + "\n\r";

                break;
            case MessageEnum.OutMember:
                this.text.text = this.model.Title;
                break;
            case MessageEnum.Donation:
                break;
            case MessageEnum.RequestJoin:
                break;
            default:
                break;
        }
    }
}
