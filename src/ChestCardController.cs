/*
 * Sets up one card shown while a chest opens. It starts loading the card's upgrade sprite in the
 * background and shows the current upgrade progress. The card starts hidden, at zero scale and
 * inactive, and the unlock label shows only when the player has not found this card yet.
 */
using System;
using System.Collections;
using System.Linq;
using CodeControl;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class ChestCardController : BaseController<CardModel>
{
    public GameObject CardImage;
    public Text Count;

    public Text UnlockText;

    protected override void OnInitialize()
    {
        try
        {
            // The sprite is put in place in the callback, so the image can stay empty for a short
            // time after initialization.
            AsyncUtils.LoadResAsync<Sprite>(this, StaticValue.CardUpgradeImageAddress + model.CardName, (Sprite spr) =>
            {
                CardImage.GetComponent<UnityEngine.UI.Image>().sprite = spr;
            });

            Count.text = model.UpgradeCurrentProgress.ToString();

            // A zero scale combined with the inactive object means the card only appears once
            // something else activates it and scales it up.
            transform.localScale = new Vector3(0f, 0f, 0f);

            this.gameObject.SetActive(false);

            if (UnlockText != null)
            {
                // All returns true for an empty CardsFound list, so a player with no cards sees
                // the unlock label on every card.
                UnlockText.gameObject.SetActive(ValueUtility.Instance.GetPlayer.CardsFound.All(t => t.CardName != this.model.CardName));
            }
        }
        catch (Exception ex)
        {
            // Any failure during setup is only logged, with the object name, and the card stays in
            // whatever state it had reached.
            Debug.LogError("Error Message Is : " + ex.Message + " In " + gameObject.name + " Stack Is : " + ex.StackTrace);
        }
    }
}
