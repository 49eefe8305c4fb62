/*
 * Shows a clan join request whose accept and deny buttons stay enabled only for the leader of that
 * clan. A successful accept or deny broadcasts a DestroyMessage carrying this request. Every
 * listening view whose request is a join from the same sender then animates out and deletes its
 * model.
 */
using System.Collections;
using System.Collections.Generic;
using CodeControl;
using CodeControl.Internal;
using UnityEngine;
using UnityEngine.UI;

public class JoinRequestMessageController : Controller<MessageModel>
{
    public RtlText TextMessage;
    public Button AcceptButton;
    public Button DenyButton;
    protected override void OnInitialize()
    {
        Message.AddListener<DestroyMessage>(StaticValue.DestroyMessage,DestroyMessage);
        if (model != null)
        {
            TextMessage.text = model.Title;
            if (ValueUtility.Instance.GetPlayer.ClanId != model.Clan || ValueUtility.Instance.GetPlayer.Post != PostInClan.Leader)
            {
                AcceptButton.enabled = false;
                DenyButton.enabled = false;
            }
        }
    }
    private void DestroyMessage(DestroyMessage msg)
    {
        // Matching is by sender id, so several requests from one player all leave together.
        if (msg.MessageSender.MessageType == MessageEnum.RequestJoin && msg.MessageSender.Sender.PlayerId == model.Sender.PlayerId)
        {
            StartCoroutine(waiting());
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Message.RemoveListener<DestroyMessage>(StaticValue.DestroyMessage, DestroyMessage); 
    }

    IEnumerator waiting()
    {
        // Needs an Animator here; the model is deleted one second after the MessageOut trigger.
        GetComponent<Animator>().SetTrigger("MessageOut");
        yield return new WaitForSeconds(1f);
        model.Delete();
    }


    public void AcceptButtonClick()
    {
        // Accept names the request by sender id, while Deny uses the message id; a negative result
        // leaves the view in place.
        ClanService.AcceptJoin(model.Clan, model.Sender.PlayerId, ValueUtility.Instance.GetPlayer.PlayerId, res =>
        {
            if (res >= 0)
            {
                Message.Send(StaticValue.DestroyMessage, new DestroyMessage() { MessageSender = model });
            }

        });
    }

    public void DenyButtonClick()
    {

        ClanService.DenyJoin(model.Clan, model.MessageId, ValueUtility.Instance.GetPlayer.PlayerId, res =>
        {
            if (res >= 0)
            {
                Message.Send(StaticValue.DestroyMessage, new DestroyMessage() { MessageSender = model });
            }
        });
    }
}
