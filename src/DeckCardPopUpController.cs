/*
 * Shows a popup for a deck card when a DeckCardPanelPopupMessage arrives. It picks the Upgrade or
 * Info button from the card's upgrade progress, stores the card, and fills the image, level and
 * elixir cost. Infoclick opens the info panel and hands it the stored card through static fields
 * on CardInfoPopupController.
 */
using CodeControl;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DeckCardPopUpController : MonoBehaviour
{
    public GameObject CardInfoPanel;
    public Image CardImage;
    public Button UpgradeButton, InfoButton;
    public Text CardLevel, ElixirCost;


    /// <summary>
    /// Starts as an empty CardModel, so Infoclick before any message passes an empty card.
    /// </summary>
    CardModel Model = new CardModel();

    /// <summary>
    /// Static and captured once from the label's starting text, then appended after each level
    /// number.
    /// </summary>
    static string DefLevel = null;
    private void Start()
    {
        Message.AddListener<CardMessage>(StaticValue.DeckCardPanelPopupMessage, DeckCardPanelPopupMessage);

    }

    void OnDestroy()
    {
        Message.RemoveListener<CardMessage>(StaticValue.DeckCardPanelPopupMessage, DeckCardPanelPopupMessage);
    }
    void DeckCardPanelPopupMessage(CardMessage message)
    {
        try
        {
            // A failure while choosing buttons is logged and the popup still fills; failures after
            // that are dropped silently by the outer catch.
            try
            {
                // Progress at or past the maximum shows Upgrade instead of Info, so 10 of 10 shows
                // Upgrade.
                if (message.Card.UpgradeCurrentProgress >= message.Card.UpgradeMaxProgress)
                {
                    print("CanDo It");
                    UpgradeButton.gameObject.SetActive(true);
                    InfoButton.gameObject.SetActive(false);

                }
                
                else
                {
                    UpgradeButton.gameObject.SetActive(false);
                    InfoButton.gameObject.SetActive(true);

                }
            }
            catch (Exception e)
            {
                Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
            }
            Model = message.Card;
            CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + message.Card.CardName.ToString());
            if (DefLevel == null)
                DefLevel = CardLevel.text;
            CardLevel.text = message.Card.Level + DefLevel;
            ElixirCost.text = message.Card.ElixirCost.ToString();
        }
        catch (Exception)
        {
        }

    }

    public void Infoclick()
    {
        CardInfoPanel.SetActive(true);
        // Marks the card as the player's own and passes it through static fields on
        // CardInfoPopupController.
        CardInfoPopupController.IsOwner = true;
        CardInfoPopupController.Model = Model;
    }
}
