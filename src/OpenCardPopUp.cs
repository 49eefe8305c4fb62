/*
 * Opens the shop popup for the on-sale card whose id equals Id. It broadcasts that shop entry on
 * StaticValue.PopUpInShop and then sends SuccessEventName to the popup FSM. If no entry matches,
 * or anything else throws, FailedEventName is sent instead.
 */
using HutongGames.PlayMaker;
using System;
using System.Linq;
using UnityEngine;
using CodeControl;

public class OpenCardPopUp : FsmStateAction
{
    [RequiredField]
    public FsmInt Id;

    [RequiredField]
    public FsmOwnerDefault PopUpInfoFsm;

    [RequiredField]
    public FsmString SuccessEventName = "Success";

    [RequiredField]
    public FsmString FailedEventName = "Failed";

    public override void Reset()
    {
        base.Reset();
    }

    public override void OnEnter()
    {
        try
        {
            // First throws when no shop entry has this id, which leads to the failure event.
            var card = ValueUtility.Instance.GetPlayer.Shop.Cards.First(t => t.ClientCardsOnSaleModelId == Id.Value);

            var targetFsm = Fsm.GetOwnerDefaultTarget(PopUpInfoFsm).GetComponent<PlayMakerFSM>();
            // The card message goes out before the success event reaches the popup FSM.
            Message.Send(StaticValue.PopUpInShop, new BuyCardMesaage() { Card = card });

            targetFsm.SendEvent(SuccessEventName.Value);
            // base.OnEnter is reached only on the success path.
            base.OnEnter();
        }
        catch (Exception e)
        {
            var targetFsm = Fsm.GetOwnerDefaultTarget(PopUpInfoFsm).GetComponent<PlayMakerFSM>();
            targetFsm.SendEvent(FailedEventName.Value);
        }
    }

}
