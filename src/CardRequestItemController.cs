/*
 * Drives one row of the card request list: it shows a card's sprite, level, elixir cost and
 * upgrade progress, and passes the card on when the row is picked. Assigning CardModel stores the
 * model and runs SetDetail. SetDetail also gives the row's PlayMakerFSM the card name and whether
 * the card is inside the player's arena, then fires an Animator trigger chosen by upgrade state.
 * SelectCard sends the card to the request popup, and sends its id with this row's GameObject to
 * the list controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardRequestItemController : CodeControl.Controller<CardModel>
{
    public Image CardImage;
    public Text CardLevel;
    public Text ElixirCost;
    public Text CardProgressText;
    public Text CardUpgradeProgressText;
    public Slider CardProgress;
    public Slider CardUpgradeProgress;
    public PlayMakerFSM FsmTarget;
    public string IsOwnerName = "is_owner";
    public string InArenaName = "in_arena";
    public string CardNameVariable = "CardName";
    /// <summary>
    /// The setter runs SetDetail, so each assignment redraws the row.
    /// </summary>
    public CardModel CardModel
    {
        get { return model; }
        set
        {
            model = value;
            SetDetail();
        }
    }

    protected override void OnInitialize()
    {
    }

    public void SetDetail()
    {
        // Activates the row first, which undoes the hide that CardRequestListController applies to
        // rows left over from a longer list.
        gameObject.SetActive(true);
        // Falls back to the FSM on this object when none is assigned in the Inspector.
        if (FsmTarget == null)
        {
            FsmTarget = GetComponent<PlayMakerFSM>();
        }
        try
        {
            FsmTarget.FsmVariables.
                      GetFsmEnum(CardNameVariable).
                      Value = model.CardName;

            // True when the card's arena is at or below the player's. For example, card arena 2
            // with player arena 3 gives true, and card arena 4 gives false.
            FsmTarget.FsmVariables.
                      GetFsmBool(InArenaName).
                      Value = model.ArenaLevel <= ValueUtility.Instance.GetPlayer.ArenaLevel;
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Message Is : " + ex.Message + " In " +
                           this.gameObject.name + " Stack Is : " + ex.StackTrace);
        }
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName);
        CardLevel.text = model.Level + "";
        ElixirCost.text = model.ElixirCost + "";
        // Both branches fill the two sliders and their texts the same way and differ only in the
        // Animator trigger: Normal while progress is below its maximum, and Upgrade once it
        // reaches the maximum.
        if (model.UpgradeCurrentProgress < model.UpgradeMaxProgress)
        {
            try
            {
                // A maximum of 0 is shown as 10: with current 4 and maximum 0, the slider runs to
                // 10 and the text reads "4 / 10".
                CardProgress.maxValue = model.UpgradeMaxProgress == 0 ? 10 : model.UpgradeMaxProgress;
                CardProgress.value = model.UpgradeCurrentProgress;
                CardProgressText.text = model.UpgradeCurrentProgress + " / " + CardProgress.maxValue;
                CardUpgradeProgress.maxValue = model.UpgradeMaxProgress == 0 ? 10 : model.UpgradeMaxProgress;
                CardUpgradeProgress.value = model.UpgradeCurrentProgress;
                CardUpgradeProgressText.text = model.UpgradeCurrentProgress + " / " + CardUpgradeProgress.maxValue;
                GetComponent<Animator>().SetTrigger("Normal");
            }
            catch (Exception ex)
            {
                Debug.LogError("Error Message Is : " + ex.Message + " In " +
                               this.gameObject.name + " Stack Is : " + ex.StackTrace);
            }
        }
        else
        {
            try
            {
                CardProgress.maxValue = model.UpgradeMaxProgress == 0 ? 10 : model.UpgradeMaxProgress;
                CardProgress.value = model.UpgradeCurrentProgress;
                CardProgressText.text = model.UpgradeCurrentProgress + " / " + CardProgress.maxValue;
                CardUpgradeProgress.maxValue = model.UpgradeMaxProgress == 0 ? 10 : model.UpgradeMaxProgress;
                CardUpgradeProgress.value = model.UpgradeCurrentProgress;
                CardUpgradeProgressText.text = model.UpgradeCurrentProgress + " / " + CardUpgradeProgress.maxValue;
                GetComponent<Animator>().SetTrigger("Upgrade");
            }
            catch (Exception ex)
            {
                Debug.LogError("Error Message Is : " + ex.Message + " In " +
                               this.gameObject.name + " Stack Is : " + ex.StackTrace);
            }
        }
    }

    public void SelectCard()
    {
        // Sends the full model to the request popup first. Then, on CardRequestChoice, it sends a
        // model holding only the id plus this row's GameObject, which CardRequestListController
        // stores for its own SelectCard.
        CodeControl.Message.Send(StaticValue.CardReqPopupMessage,
                                 new CardMessage()
                                 {
                                     Card = model
                                 });
        CodeControl.Message.Send(StaticValue.CardRequestChoice,
                                 new CardMessage()
                                 {
                                     Card = new CardModel()
                                     {
                                         CardId = model.CardId
                                     },
                                     CardObjet = gameObject
                                 });
    }
}
