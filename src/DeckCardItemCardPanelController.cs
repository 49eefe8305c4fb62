/*
 * Drives one card tile in the battle deck. SetDetail fills the image, level and one of two
 * progress bars from the CardModel and passes the card name to a PlayMakerFSM. In view mode a
 * click broadcasts a popup message; otherwise it asks the player service to swap this card with
 * NextModel. NextModel comes from ChangeDeckSender messages received after Start. SwitchSprites
 * applies the swap locally, refreshes both tiles and announces the change.
 */
using CodeControl;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DeckCardItemCardPanelController : Controller<CardModel>
{
    public Image CardImage;
    public Text CardLevel, CardProgressText, CardUpgradeProgressText;
     public Slider CardProgress, CardUpgradeProgress;
    public string CardNameVariable = "CardName";
    public PlayMakerFSM FsmTarget;
    CardModel NextModel;
    /// <summary>
    /// Static, so the level suffix captured from the first tile's starting label text is shared by
    /// every tile and appended after the level number.
    /// </summary>
    static string _defLevel = null;
    protected override void OnInitialize()
    {
        SetDetail();
    }
    public CardModel Card { get { return model; } set { model = value; } }
    public void SetDetail(bool loadAsync = true)
    {
        gameObject.SetActive(true);
        if (FsmTarget == null)
            FsmTarget = GetComponent<PlayMakerFSM>();
        // Any exception from the FSM lookup is ignored so the rest of the tile still fills.
        try
        {
            FsmTarget.FsmVariables.GetFsmEnum(CardNameVariable).Value = model.CardName;
        }
        catch (Exception)
        {
        }
        if (_defLevel == null)
            _defLevel = CardLevel.text;
        // The async path sets the sprite when loading finishes; SwitchSprites passes false so the
        // image changes in the same frame.
        if (loadAsync)
            AsyncUtils.LoadResAsync<Sprite>(this,StaticValue.SprAddressCardImage + model.CardName.ToString(), (spr) => { CardImage.sprite = spr; });
        else
            CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
        CardLevel.text = model.Level + _defLevel;
        // Below the maximum the normal bar shows, otherwise the upgrade bar. A maximum of 0
        // displays as 10, so progress 3 with maximum 0 takes the upgrade branch and reads "3 /
        // 10".
        if (model.UpgradeCurrentProgress < model.UpgradeMaxProgress)
        {

            CardProgress.gameObject.SetActive(true);
            CardUpgradeProgress.gameObject.SetActive(false);
            CardProgress.maxValue = model.UpgradeMaxProgress == 0 ? 10 : model.UpgradeMaxProgress;
            CardProgress.value = model.UpgradeCurrentProgress;
            CardProgressText.text = model.UpgradeCurrentProgress + " / " + CardProgress.maxValue;

        }
        else
        {
            CardProgress.gameObject.SetActive(false);
            CardUpgradeProgress.gameObject.SetActive(true);
            CardUpgradeProgress.maxValue = model.UpgradeMaxProgress == 0 ? 10 : model.UpgradeMaxProgress;
            CardUpgradeProgress.value = model.UpgradeCurrentProgress;
            CardUpgradeProgressText.text = model.UpgradeCurrentProgress + " / " + CardUpgradeProgress.maxValue;
        }
    }
    public void OnClick()
    {
        if (CardPanelController.ViewMoode)
        {
            Message.Send(StaticValue.DeckCardPanelPopupMessage, new CardMessage() { Card = model, CardObjet = this.gameObject });
        }
        else
        {
            // The swap request uses NextModel, which must already have been set by a
            // ChangeDeckSender message.
            PlayerService.ChangeBattelDeck(model.CardId, NextModel.CardId, (res) =>
            {
                if (res >= 0)
                {
                }
            });
        }
    }
    public void SwitchSprites()
    {
        var NewId = NextModel.CardId;
        var OldId = model.CardId;
        model.IsBattelCard = false;
        NextModel.IsBattelCard = true;
        // The battle flags are flipped before CardChange.Change runs. Both this tile and
        // NextModel's tile in CardPanelController.objCards are then refreshed synchronously.
        Assets.Scripts.Utilities.CardChange.Change(model, NextModel);

        SetDetail(false);
        CardPanelController.objCards
            .First(t => t.Key.CardId == NextModel.CardId).Value.GetComponent<CardPanelCardItemController>().SetDetail(false);
        CardPanelController.ViewMoode = true;
        // The ids are crossed: NewId carries the id this tile held before the swap, OldId the
        // incoming card's id.
        Message.Send(StaticValue.ChangeDeckCardPanel, new DeckChangeMessage { NewId = OldId, OldId = NewId });

    }
    void Start()
    {
        // Each ChangeDeckSender message replaces NextModel with the card that a later click or
        // SwitchSprites swaps in.
        Message.AddListener<CardMessage>(StaticValue.ChangeDeckSender, (crd) =>
        {
            NextModel = crd.Card;
        });
    }

}
