/*
 * Opens the info popup for a card picked by its CardName enum. It builds a CardModel through
 * ValueUtility.GetCard, using the player's own copy when IsOwner is set and a level-1 card
 * otherwise. The model and owner flag go into static fields on CardInfoPopupController. Then the
 * success event is sent to the popup FSM, or the failure event if anything throws.
 */
using System;
using System.Linq;
using HutongGames.PlayMaker;
using CodeControl;
using UnityEngine;

public class OpenCardInfoPopup : FsmStateAction
{
    [RequiredField]
    [ObjectType(typeof(CardName))]
    public FsmEnum cardName;

    [RequiredField]
    public FsmOwnerDefault PopUpInfoFsm;

    [RequiredField]
    public FsmString SuccessEventName = "Success";

    [RequiredField]
    public FsmString FailedEventName = "Failed";



    [RequiredField]
    public FsmString PopUpGameObjectName = "PopUpObject";

    public FsmInt Level = 1;
    public FsmBool IsOwner = false;

    private GameObject popUpObject;


    public override void Reset()
    {
        base.Reset();
    }

    public override void OnEnter()
    {
        try
        {
            var name = (CardName)cardName.Value;
            var model = new CardModel();
            if (IsOwner.Value)
            {
                // First throws if the player has not found this card, and the catch then sends
                // FailedEventName.
                var ownedCard = ValueUtility.Instance.GetPlayer.CardsFound.First(t => t.CardName == name);


                // An owned card is built at its owned level, with the found record passed along.
                model = ValueUtility.Instance.GetCard(name, ownedCard.Level, ownedCard);
            }
            else
            {
                model = ValueUtility.Instance.GetCard(name, 1, null);
            }
            // Both static fields are set before the event is sent, so the popup can read them when
            // it reacts.
            CardInfoPopupController.IsOwner = IsOwner.Value;

            CardInfoPopupController.Model = model;


            var targetFsm = Fsm.GetOwnerDefaultTarget(PopUpInfoFsm).GetComponent<PlayMakerFSM>();

            targetFsm.SendEvent(SuccessEventName.Value);
            base.OnEnter();
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + Fsm.GameObject.name + " Stack Is : " + e.StackTrace);
            // The popup FSM is resolved again here, because the failure can occur before targetFsm
            // is assigned.
            var targetFsm = Fsm.GetOwnerDefaultTarget(PopUpInfoFsm).GetComponent<PlayMakerFSM>();

            targetFsm.SendEvent(FailedEventName.Value);
        }


    }

}
