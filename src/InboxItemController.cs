/*
 * Shows one inbox entry, taking title and text from its push message when it has one and from the
 * entry itself otherwise.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InboxItemController : ObjectController<InboxMessagModel>
{

    public RtlText Title;
    public RtlText Message;
    public Button Link;
    Button.ButtonClickedEvent linkClick = new Button.ButtonClickedEvent();

    public override InboxMessagModel Model { get; set; }
    public override void SetDetail()
    {
        if (Model.PushMessage == null)
        {
            gameObject.SetActive(true);
            Title.text = Model.Title;
            Message.text = Model.MessageText;
            // Each call adds another empty listener to the same event, which is then assigned to
            // the button.
            linkClick.AddListener(() => { });
            Link.onClick = linkClick;
        }
        else
        {
            gameObject.SetActive(true);
            Title.text = Model.PushMessage.Title;
            Message.text = Model.PushMessage.Text;
            linkClick.AddListener(() => {});
            Link.onClick = linkClick;
        }
    }
}
