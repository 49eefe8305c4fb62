/*
 * Shows one clan donation request and lets the player donate to it. SetDetaile fills the card
 * image, progress slider and sender name, and hides the Donate button when the player cannot
 * donate. A donate click calls ClanService. On success it grants coins and experience read from
 * config static values. AfterDonate then takes one copy from the player's stock, advances the
 * slider and removes the message once the request is full. On initialize each message broadcasts a
 * DestroyMessage, so other donation messages from the same sender animate out and delete
 * themselves.
 */
using CodeControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DonateMessageController : Controller<MessageModel>
{
    public Image CardImage;
    public Slider NumberOfCard;
    public RtlText SenderName;
    public Text LeftTime;
    [Range(0f, 3f)]
    public float WaitForAmin = 1;
    public string EventName = "Show";
    public string OutAnimName = "MessageOut";
    public GameObject Donate;
    public PlayMakerFSM Target;
    public Text CountOfCard;
    /// <summary>
    /// Starts at 60 so the first Update already exceeds 60 and fills the time label at once; after
    /// that the label refreshes about once a minute.
    /// </summary>
    float delta = 60;
    public void OnDnatButtomClick()
    {

        ClanService.Donate(ValueUtility.Instance.GetPlayer.PlayerId, model.MessageId, (result) =>
         {
             try
             {
                 if (result > 0)
                 {
                     int xp = 0;
                     int rewardXp = 0;
                     var statics = ValueUtility.Instance.Config.StaticValues;
                     int ComonToGold = 0, RareToGold = 0, RareXpToCard = 0, ComonXpToCard = 0;
                     // Each reward comes from a named config entry; text that fails to parse gives
                     // 0.
                     int.TryParse(statics.FirstOrDefault(t => t.Name == "GoldForCommonDonate").Value, out ComonToGold);
                     int.TryParse(statics.FirstOrDefault(t => t.Name == "GoldForRareDonate").Value, out RareToGold);
                     int.TryParse(statics.FirstOrDefault(t => t.Name == "ExperienceForRareDonate").Value, out RareXpToCard);
                     int.TryParse(statics.FirstOrDefault(t => t.Name == "ExperienceForCommonDonate").Value, out ComonXpToCard);

                     // Only Common and Rare requests give coins and experience; any other rarity
                     // gives neither.
                     switch (model.CardRequested.Rarity)
                     {
                         case CardRarity.Common:
                             ValueUtility.Instance.GetPlayer.Coins += ComonToGold;
                             rewardXp = ComonXpToCard;
                             break;
                         case CardRarity.Rare:
                             ValueUtility.Instance.GetPlayer.Coins += RareToGold;
                             rewardXp = RareXpToCard;
                             break;
                         default:
                             break;
                     }
                     // At most one level is gained per donation. With 90 experience, a reward of
                     // 20 and a level total of 100, xp becomes 110, the level rises by one and 10
                     // carries over. With no config row for the level, experience just
                     // accumulates.
                     xp = ValueUtility.Instance.GetPlayer.CurrentExperience + rewardXp;
                     var exper = ValueUtility.Instance.Config.ExprienceConfigs
                     .FirstOrDefault(t => t.Level == ValueUtility.Instance.GetPlayer.Level);
                     if (exper != null && xp >= exper.Total)
                     {
                         xp -= exper.Total;
                         ValueUtility.Instance.GetPlayer.Level += 1;
                     }
                     ValueUtility.Instance.GetPlayer.CurrentExperience = xp;
                     exper = ValueUtility.Instance.Config.ExprienceConfigs
                     .FirstOrDefault(t => t.Level == ValueUtility.Instance.GetPlayer.Level);

                     Message.Send(new ClickMessage { ButtonClickedName = ButtonName.Card });
                     Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage { Player = ValueUtility.Instance.GetPlayer });
                     if (Target != null)
                         Target.SendEvent(EventName);
                 }
             }
             catch (Exception e)
             {
                 Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
             }
             // Runs after any result, even after a logged exception, so a result of 0 updates the
             // counts without granting rewards.
             StartCoroutine(AfterDonate(result));
         });
    }

    IEnumerator AfterDonate(int result)
    {
        if (result >= 0)
        {
            var card = ValueUtility.Instance.GetPlayer.CardsFound
            .FirstOrDefault(t => t.CardName == model.CardRequested.CardName);
            if (card != null && card.UpgradeCurrentProgress > 0)
            {
                // A card with no copies left is skipped. Once CountOfDonat reaches NumberOfReq the
                // out animation plays, the button hides, and the model is deleted after
                // WaitForAmin seconds.
                card.UpgradeCurrentProgress--;
                NumberOfCard.value++;
                NumberOfCard.GetComponentInChildren<Text>().text = NumberOfCard.value + " / " + model.NumberOfReq;
                model.CountOfDonat++;
                SetDetaile();
                if (model.CountOfDonat == model.NumberOfReq)
                {
                    GetComponent<Animator>().SetTrigger(OutAnimName);
                    Donate.SetActive(false);
                    yield return new WaitForSeconds(WaitForAmin);
                    model.Delete();

                }
            }
        }
    }
    public void SetDetaile()
    {
        // Later checks here can only hide the button. It shows only when ShowForCurrentPlayer is
        // true, the sender is another player, the request is not full and the player holds at
        // least one copy.
        Donate.SetActive(model.ShowForCurrentPlayer);
        if (model.Sender.PlayerId == ValueUtility.Instance.GetPlayer.PlayerId || model.CountOfDonat == model.NumberOfReq)
        {
            Donate.SetActive(false);
        }
        // With no requested card a default image name is used and the card lookup finds none.
        string cardName = model.CardRequested == null ? "MiniPeka" : model.CardRequested.CardName.ToString();
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImageDonate + cardName);
        // A null request count gives a slider maximum of 0.
        NumberOfCard.maxValue = model.NumberOfReq ?? 0;
        NumberOfCard.value = model.CountOfDonat;
        NumberOfCard.GetComponentInChildren<Text>().text = model.CountOfDonat + " / " + model.NumberOfReq;
        SenderName.text = model.Sender.Name;
        var card = ValueUtility.Instance.GetPlayer.CardsFound.FirstOrDefault(t => model.CardRequested != null && t.CardName == model.CardRequested.CardName);
        if (card != null)
        {
            int current = card.UpgradeCurrentProgress;
            if (CountOfCard != null)
            {
                CountOfCard.text = current.ToString();
            }
            if (current < 1)
                Donate.SetActive(false);
        }
        else
        {
            Donate.SetActive(false);
        }
    }
    IEnumerator waiting(DestroyMessage msg)
    {
        // Only a different donation message from the same sender removes this one.
        if (msg.MessageSender.Sender.PlayerId == model.Sender.PlayerId && msg.MessageSender.MessageId != model.MessageId && msg.MessageSender.MessageType == MessageEnum.Donation)
        {
            GetComponent<Animator>().SetTrigger(OutAnimName);
            Donate.SetActive(false);
            yield return new WaitForSeconds(WaitForAmin);
            model.Delete();
        }
    }
    protected override void OnInitialize()
    {
        Message.AddListener<DestroyMessage>(StaticValue.DestroyMessage, DestroyMessage);
        // Sent after the listener is added, so this object's own handler also receives it but
        // skips it because the MessageId matches.
        Message.Send(StaticValue.DestroyMessage, new DestroyMessage { MessageSender = model });
        SetDetaile();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Message.RemoveListener<DestroyMessage>(StaticValue.DestroyMessage, DestroyMessage);
    }

    private void DestroyMessage(DestroyMessage msg)
    {
        try
        {
            StartCoroutine(waiting(msg));
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
        }
    }
    private void Update()
    {
        delta += Time.deltaTime;
        try
        {
            if (delta > 60)
            {
                delta = 0;
                // Shows hours and minutes since sending, so 1 h 5 min reads "01 : 05"; whole days
                // are not shown. A null time makes Value throw, and the catch below logs it.
                var elapsed = ValueUtility.Instance.TimeNow - model.SendMessageTime;
                LeftTime.text = string.Format("{0:D2} : {1:D2}", elapsed.Value.Hours, elapsed.Value.Minutes);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
        }
    }

}
