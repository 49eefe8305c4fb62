/*
 * Lets the user write a clan inbox message. Start creates an empty model and subscribes to
 * InboxMessageClicked. A click message supplies the clan id and the model to edit.
 * SendMessageClick then copies the inputs into that model and hands it to ClanService.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class MessagePanelController : Controller<InboxMessagModel>
{
	public InputField TitleInput;
	public InputField MessageInput;


    private int ClanId;


    public void SendMessageClick()
    {
        model.Title = TitleInput.text;
        model.MessageText = MessageInput.text;

        ClanService.SendInboxMessage(model,ClanId,result =>
        {
            switch ((OptionResult)result)
            {
                // Inputs are cleared only on success, so a failed send keeps the typed text for
                // another try.
                case OptionResult.TaskDone:
                    TitleInput.text = string.Empty;
                    MessageInput.text = string.Empty;
                    print("Sent");
                  
                    break;
                case OptionResult.TaskFailed:
                    print("NoSent");
                 
                    break;
            }
        });

    }

	private void Start ()
	{
	    model = new InboxMessagModel();

        Message.AddListener<InboxMessageMessage>(StaticValue.InboxMessageClicked, InboxMessageClicked);

	}

    private void InboxMessageClicked(InboxMessageMessage msg)
    {
        // Moving to the last sibling draws this panel above its siblings.
        transform.SetAsLastSibling();

        ClanId = msg.ClanId;
        model = msg.InboxMessage;

    }

    protected override void OnInitialize()
	{

	}

    void OnDestroy()
    {
        Message.RemoveListener<InboxMessageMessage>(StaticValue.InboxMessageClicked, InboxMessageClicked); 
    }
}
