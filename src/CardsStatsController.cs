/*
 * Fills a card stats view from model when it is initialized: rarity, level and name as text, plus
 * upgrade progress. When the player owns a copy of the card, the progress comes from that copy. It
 * then scales the view to zero and deactivates it, so the view starts hidden until other code
 * shows it.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CardsStatsController : BaseController<CardModel>
{
   public RtlText CardName;
    public RtlText Rartiry;
    public RtlText Level;
    public Slider Progress;
    public Text Count;
   protected override void OnInitialize()
   {
      try
      {
         Rartiry.text = " کارت " + ValueUtility.Instance.PersianCardName(model.Rarity.ToString());
         // A level of 0 is shown as 1.
         Level.text = " سطح " + (model.Level == 0 ? 1 : model.Level);
         CardName.text = ValueUtility.Instance.PersianCardName(model.CardName.ToString());
         // Looks up the player's copy by CardName; FirstOrDefault yields null when the player has
         // not found the card.
         CardModel card = ValueUtility.Instance.GetPlayer.CardsFound.FirstOrDefault(t => t.CardName == model.CardName);
         if (card != null)
         {
            // Progress comes from the card that ValueUtility returns for the owned copy's name and
            // level.
            card = ValueUtility.Instance.GetCard(card.CardName, card.Level, card);
            Progress.maxValue = card.UpgradeMaxProgress;
            Progress.value = card.UpgradeCurrentProgress;
            Count.text = card.UpgradeCurrentProgress + " / " + card.UpgradeMaxProgress;
         }
         else
         {
            // For an unowned card, the slider maximum and the count's current value come from
            // model, while the slider value and the count's maximum come from the level-1 card.
            card = ValueUtility.Instance.GetCard(model.CardName, 1,null);
            Progress.maxValue = model.UpgradeMaxProgress;
            Progress.value = card.UpgradeCurrentProgress;
            Count.text = model.UpgradeCurrentProgress + " / " + card.UpgradeMaxProgress;
         }
         transform.localScale = new Vector3(0, 0, 0);
         gameObject.SetActive(false);
      }
      catch (Exception ex)
      {
         Debug.LogError("Error Message Is : " + ex.Message + " In " +
                        this.gameObject.name + " Stack Is : " + ex.StackTrace);
      }
   }
}
