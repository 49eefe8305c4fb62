/*
 * Shows the card a request row was picked for and sends it on to be donated. MsgCardMessage runs
 * on CardReqPopupMessage and replaces model with a new CardModel that holds only the CardId. It
 * also sets the level text and the sprite from the message. SelectReqCard then sends that CardId
 * on Donate, and the listener lives from Start to OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardReqPopupController : CodeControl.Controller<CardModel>
{
    public GameObject CardImage;
    public Text CardLevel;

    protected override void OnInitialize()
    {
    }

    private void Start()
    {
        CodeControl.Message.AddListener<CardMessage>(
                                                     StaticValue.CardReqPopupMessage, MsgCardMessage);
    }

    private void MsgCardMessage(CardMessage msg)
    {
        try
        {
            // A new model rather than the message's card, so only the id is kept for
            // SelectReqCard.
            model = new CardModel();
            CardLevel.text = msg.Card.Level + "";
            model.CardId = msg.Card.CardId;
            CardImage.GetComponent<Image>().sprite =
                Resources.Load<Sprite>(StaticValue.SprAddressCardImage + msg.Card.CardName);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Message Is : " + ex.Message + " In " +
                           this.gameObject.name + " Stack Is : " + ex.StackTrace);
        }
    }

    private void OnDestroy()
    {
        CodeControl.Message.RemoveListener<CardMessage>(
                                                     StaticValue.CardReqPopupMessage, MsgCardMessage);
    }

    public void SelectReqCard()
    {
        // Sends a new model that carries only the id, so receivers of Donate get no other card
        // fields.
        CodeControl.Message.Send(StaticValue.Donate,
                                 new CardMessage()
                                 {
                                     Card = new CardModel()
                                     {
                                         CardId = model.CardId
                                     }
                                 });
    }
}
