/*
 * Decides whether the player has a card ready for its first upgrade and, if so, reports where that
 * card sits on screen. The coroutine started in OnEnter first checks the shared player, then opens
 * the card panel by sending a Card button click message. After half a second it scans
 * CardPanelController.objCards for a matching card. It stores that card's world position and
 * GameObject in Postion and CardObject and fires Yes. It fires No when there is nothing to report,
 * or Failed with the exception message.
 */
namespace Assets.Scripts.CustomActions
{
    using System;
    using System.Collections;
    using System.Linq;
    using HutongGames.PlayMaker;
    using CodeControl;
    using UnityEngine;

    public class FirstCardUpgrade : FsmStateAction
    {
        public FsmEvent Yes;
        public FsmEvent No;
        public FsmEvent Failed;
        public FsmString Exception;
        public FsmVector3 Postion;
        public FsmGameObject CardObject;
        public override void OnEnter()
        {
            StartCoroutine(FindCard());
            base.OnEnter();
        }

        private IEnumerator FindCard()
        {
            // No goes out when there is no ValueUtility instance or player, or when any found card
            // is already above level 1, so the search only runs while every found card is still at
            // level 1.
            if (ValueUtility.Instance == null || ValueUtility.Instance.GetPlayer == null || ValueUtility.Instance.GetPlayer.CardsFound.Any(t => t.Level > 1))
            {
                Fsm.Event(No);
                yield break;
            }

            Message.Send(new ClickMessage() { ButtonClickedName = ButtonName.Card });

            // objCards is read only after this 0.5 s wait that follows the click message.
            yield return new WaitForSeconds(.5f);

            try
            {
                // A card qualifies when it is owned, is a battle card, and its upgrade progress
                // has reached or passed the maximum; First repeats the same predicate, so it picks
                // the first such entry.
                if (CardPanelController.objCards.Any(t => t.Key.IsOwner && t.Key.UpgradeCurrentProgress >= t.Key.UpgradeMaxProgress && t.Key.IsBattelCard))
                {
                    var res = CardPanelController.objCards.First(t => t.Key.IsOwner && t.Key.UpgradeCurrentProgress >= t.Key.UpgradeMaxProgress && t.Key.IsBattelCard);

                    Postion.Value = res.Value.transform.position;
                    CardObject.Value = res.Value;

                    Fsm.Event(Yes);
                }
                else
                {

                    Fsm.Event(No);
                }
            }
            catch (Exception e)
            {

                Fsm.Event(Failed);
                Exception.Value = e.Message;
            }
        }
    }
}
