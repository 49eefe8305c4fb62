/*
 * Base for card info popups. Setting Model activates the object, registers it as the current card
 * object and runs OnInitialize. OnInitialize fills optional labels from the model and then,
 * outside the arena, drives a PlayMaker state machine into one of four upgrade display states.
 * Every label field is checked for null, so one base serves popups with different layouts. Derived
 * popups call base.OnInitialize before filling their own fields.
 */
using System;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class MyCodeContorolController<T> : Controller<T> where T : CardModel
{
    /// <summary>
    /// Static, so it is shared by every controller of the same closed generic type. When true,
    /// OnInitialize stops after writing the placeholder progress values.
    /// </summary>
    public static bool InArena { get; set; }

    public PlayMakerFSM TargetFsm;
    /// <summary>
    /// The cast to T throws InvalidCastException if the value is a CardModel that is not a T.
    /// </summary>
    public CardModel Model { get { return model; } set { gameObject.SetActive(true); CardInfoPopupController.CardObject = gameObject; model = (T)value; OnInitialize(); } }

    public Text DamageLableText;
    public Image DamageImage;

    public Text Title;
    public Text CardRarity;
    public Text CardTypeText;
    public Text Target;
    public Text Speed;
    public Text Description;

    public Text CardLevel;
    public Text CardProgressText;
    public EnergyBar CardProgress;

    /// <summary>
    /// Names of the events sent to TargetFsm; they must match event names defined in the state
    /// machine.
    /// </summary>
    public string DeckUpgradeModeEventName = "CardDeckUpgrade";
    public string DeckNotUpgradeModeEventName = "CardDeckNoUpgrade";

    public string CollectionUpgradeModeEventName = "CardCollectionUpgrade";
    public string CollectionNotUpgradeModeEventName = "CardCollectionNoUpgrade";

    public string CardNameVariableName = "CardName";

    protected override void OnInitialize()
    {
        if (model.IsAreaDamage)
        {
            if (DamageLableText != null)
            {
                DamageLableText.text = CardInfoPopupController._AreaDamageText;
            }
            if (DamageImage != null)
            {
                DamageImage.sprite = CardInfoPopupController._AreaDamageSprite;
            }
        }
        else
        {
            if (DamageLableText != null)
            {
                DamageLableText.text = CardInfoPopupController._DamageText;
            }
            if (DamageImage != null)
            {
                DamageImage.sprite = CardInfoPopupController._DamageSprite;
            }
        }

        gameObject.SetActive(true);
        CardInfoPopupController.CardObject = gameObject;


        if(Title != null)
		Title.text = ValueUtility.Instance.PersianCardName(model.CardName.ToString());

		if (CardLevel != null)
			CardLevel.text = "سطح "+ model.Level;

		if (CardRarity != null)
		{
			CardRarity.text = ValueUtility.Instance.PersianCardName(model.Rarity.ToString());
			var parent = CardRarity.transform.parent.GetComponent<Image>();
			if (parent != null)
			{
				// Tints the label's parent image by rarity. A value outside the four listed
				// throws, and nothing here catches it.
				switch (model.Rarity)
				{
					case global::CardRarity.Common:
						parent.color = CardInfoPopupController._CommonColor;
						break;
					case global::CardRarity.Rare:
						parent.color = CardInfoPopupController._RareColor;
						break;
					case global::CardRarity.Epic:
						parent.color = CardInfoPopupController._EpicColor;
						break;
					case global::CardRarity.Legendary:
						parent.color = CardInfoPopupController._LegendaryColor;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
				
		}


		if (CardTypeText != null)
			CardTypeText.text = ValueUtility.Instance.PersianCardName(model.Type.ToString());

		if (Target != null)
			Target.text = ValueUtility.Instance.PersianCardName(model.Target.ToString());

		if (Speed != null)
			Speed.text = ValueUtility.Instance.PersianCardName(model.Speed.ToString());
		
		if (Description != null)
			Description.text = ValueUtility.Instance.PersianCardName(model.CardName.ToString()+"_Des");

		// Placeholder progress of 0 / 0 with a bar of 0 out of 2. It stays when InArena cuts setup
		// short and is overwritten otherwise.
		if (CardProgressText != null)
			CardProgressText.text = "0" + " / " + "0";

		if (CardProgress != null)
		{
			CardProgress.valueMax = 2;
			CardProgress.valueCurrent = 0;
		}

        if (InArena)return;

		if (TargetFsm == null)
		{
			TargetFsm = GetComponent<PlayMakerFSM>() ?? GetComponentInChildren<PlayMakerFSM>();
		}


		if (CardProgressText != null)
			CardProgressText.text = model.UpgradeCurrentProgress + " / " + model.UpgradeMaxProgress;

		if (CardProgress != null)
		{
			CardProgress.valueMax = model.UpgradeMaxProgress;
			CardProgress.valueCurrent = model.UpgradeCurrentProgress;
		}
		
		try
		{
			// Mode choice examples: 10 / 10 progress with IsBattelCard false sends
			// CollectionUpgradeModeEventName; 4 / 10 with IsBattelCard true sends
			// DeckNotUpgradeModeEventName.
			TargetFsm.FsmVariables.GetFsmEnum(CardNameVariableName).Value = model.CardName;

			if ((model.UpgradeCurrentProgress >= model.UpgradeMaxProgress) && model.IsBattelCard)
				TargetFsm.SendEvent(DeckUpgradeModeEventName);
			else if ((model.UpgradeCurrentProgress >= model.UpgradeMaxProgress) && !model.IsBattelCard)
				TargetFsm.SendEvent(CollectionUpgradeModeEventName);
			else if ((model.UpgradeCurrentProgress < model.UpgradeMaxProgress) && model.IsBattelCard)
				TargetFsm.SendEvent(DeckNotUpgradeModeEventName);
			else
				TargetFsm.SendEvent(CollectionNotUpgradeModeEventName);
		}
		catch (Exception e)
		{
			// Failures here, such as no state machine being found, are logged rather than thrown,
			// so the labels already set stay visible.
			Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
		}
	}
}
