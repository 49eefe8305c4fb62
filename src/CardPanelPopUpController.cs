/*
 * Fills the card pop-up panel from each CardMessage sent on CardPanelPopupMessage and hands the
 * chosen card on to other panels. MsgCardMessage copies the message into the static CardObject and
 * Model, into CardInfoPopupController.IsOwner and into the instance's CurrentModel. It then sets
 * the sprite, the buttons, the unlock notice, the level text and the elixir text. UseClick and
 * Infoclick both act on CurrentModel, so they use whichever message arrived last. The listener
 * added in Start is removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CardPanelPopUpController : MonoBehaviour
{

    #region Fields
    #region Property

    /// <summary>
    /// Static, so the last card shown can be read without a reference to this panel; every message
    /// overwrites it.
    /// </summary>
    public static GameObject CardObject { get; set; }
    public static CardModel Model { get; set; }

    #endregion
    public GameObject CardInfoPanel;
    public Image CardImage;
    public Text CardLevel;
    public Text Notif;
    /// <summary>
    /// Prefix and Postfix surround the arena number in the notice for a card locked above the
    /// player's arena, with a space added on each side of the number.
    /// </summary>
    public String Prefix = "این کارت در میدان نبرد ";
    public String Postfix = "باز میشود";
    public Text ElixirCost;
    public Button UpgradeButton;
    public Button InfoButton;
    public Button UseButton;

    /// <summary>
    /// The card that UseClick and Infoclick act on; each message replaces it.
    /// </summary>
    private CardModel CurrentModel; 

    #endregion


    // Use this for initialization
    void Start()
    {
        // Gives UseClick and Infoclick a non-null model if they are clicked before the first
        // message arrives.
        CurrentModel = new CardModel();
        CodeControl.Message.AddListener<CardMessage>(StaticValue.CardPanelPopupMessage,
                                                     MsgCardMessage);
    }

    /// <summary>
    /// Static, so the level label's text is captured once, as first found, and reused as the suffix
    /// by every instance. For example, level 3 turns label text T into "3" + T, and a later level 4
    /// gives "4" + T, not "4" + "3" + T.
    /// </summary>
    private static string DefLevel = null;
    private void MsgCardMessage(CardMessage message)
    {
        try
        {
            CardInfoPopupController.IsOwner = message.IsOwner;
            CardObject = message.CardObjet;
            Model = message.Card;
            CurrentModel = message.Card;
            // This inner try logs a failure in the sprite or button updates while still letting
            // the level and elixir text below update.
            try
            {
                if (Notif != null)
                {
                    // Cleared first so that a card without the notice never keeps the previous
                    // card's notice.
                    Notif.text = string.Empty;
                }
                // A card the player doesn't own gets the gray sprite, a disabled Use button, Info
                // without Upgrade and, if its arena is above the player's, the unlock notice.
                if (!message.IsOwner)
                {
                    CardImage.sprite =
                        Resources.Load<Sprite>(StaticValue.
                                               SprAddressDisableCardImage + message.Card.CardName + "_gray");
                    if (UseButton != null)
                    {
                        // Disables only the Button component, so the button stays visible but
                        // ignores clicks; the owned branch turns it back on.
                        UseButton.enabled = false;
                    }
                    UpgradeButton.gameObject.SetActive(false);
                    InfoButton.gameObject.SetActive(true);
                    // Only a card from a higher arena gets the notice; an unowned card the
                    // player's arena already allows leaves Notif empty.
                    if (message.Card.ArenaLevel > ValueUtility.Instance.GetPlayer.ArenaLevel && Notif != null)
                    {
                        Notif.GetComponent<PersianTextScript>().SetText(Prefix + " " + message.Card.ArenaLevel +
                                                             " " + Postfix);
                    }

                }
                else
                {
                    
                        if (UseButton != null)
                        {
                            UseButton.enabled = true;
                        }
                        CardImage.sprite =
                        Resources.Load<Sprite>(StaticValue.
                                                   SprAddressCardImage + message.Card.CardName);
                        // Exactly one of Upgrade and Info is shown: Upgrade once progress reaches
                        // its maximum (for example 10 of 10), and Info otherwise (for example 9 of
                        // 10).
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
            }
            catch (Exception ex)
            {
                Debug.LogError("Error Message Is : " + ex.Message + " In " +
                               this.gameObject.name + " Stack Is : " + ex.StackTrace);
            }
            if (DefLevel == null)
            {
                DefLevel =CardLevel.text;
            }
            CardLevel.text = (message.Card.Level) + DefLevel;
            ElixirCost.text = message.Card.ElixirCost + "";
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Message Is : " + ex.Message + " In " +
                           this.gameObject.name + " Stack Is : " + ex.StackTrace);
        }
    }

    private void OnDestroy()
    {
        CodeControl.Message.RemoveListener<CardMessage>(StaticValue.CardPanelPopupMessage,
                                                     MsgCardMessage);
    }

    public void UseClick()
    {
        // Clears the panel controller's view mode before sending CurrentModel on ChangeDeckSender,
        // so the mode is already off when the deck change is handled.
        CardPanelController.ViewMoode = false;
        CodeControl.Message.Send(StaticValue.ChangeDeckSender,
                                 new CardMessage()
                                 {
                                     Card = CurrentModel
                                 });
    }

    public void Infoclick()
    {
        // Shows the info panel and passes CurrentModel to it through the static
        // CardInfoPopupController.Model.
        CardInfoPanel.SetActive(true);
        CardInfoPopupController.Model = CurrentModel;
    }
}
