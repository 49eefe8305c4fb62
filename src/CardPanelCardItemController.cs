/*
 * Draws one card in the card collection panel from a CardModel and passes clicks on to popups.
 * SetDetail, run on initialize and on every model change, pushes the card's name, ownership and
 * arena flag into a PlayMaker FSM and writes the level label. Owned cards then get the colour
 * sprite, two progress sliders and a Normal or Upgrade animator trigger; other cards get a gray
 * sprite, hidden sliders and a Disabled trigger. AnimReload, driven by the AnimReload message
 * between Start and OnDestroy, replays only the animator part. OnClick and Infoclick hand the
 * model to popups through a message and a static field.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeControl;
[RequireComponent(typeof(RectTransform))]
public class CardPanelCardItemController : Controller<CardModel> 
{
	public Image CardImage;
	public GameObject CardInfoPanel;
	public Text CardLevel;
	public Text CardProgressText;
	public Text CardUpgradeProgressText;
	public Slider CardProgress;
	public Slider CardUpgradeProgress;
    public PlayMakerFSM FsmTarget;
    /// <summary>
    /// Names of the FSM variables SetDetail writes; they must match variables on the FSM, otherwise
    /// the lookup throws and is logged.
    /// </summary>
    public string IsOwnerName = "is_owner";
    public string InArenaName = "in_arena";
    public string CardNameVariable = "CardName";
    public bool IsOwner { get; set;}
	/// <summary>
	/// Shared by all instances: the first SetDetail call caches whatever text its CardLevel label
	/// holds, and every later label becomes the level followed by that cached suffix, e.g. level 3
	/// with cached text X gives 3X.
	/// </summary>
	private static string DefLevel = null;

    public CardModel Card
    {
        get
        {
            return model;
        }
        set
        {
            model = value;
        }
    }

	void Start()
	{
        Message.AddListener(StaticValue.AnimReload,AnimReload);
	}

	void OnDestroy()
	{
        Message.RemoveListener(StaticValue.AnimReload,AnimReload);
	}

	/// <summary>
	/// Resets only the animator, with no sprite or slider update; non-owned cards also have their
	/// sliders hidden again.
	/// </summary>
	void AnimReload()
	{
		if (model == null)
			return;

		if (model.IsOwner)
		{
			try
			{
				if (model.UpgradeCurrentProgress < model.UpgradeMaxProgress)
				{
					GetComponent<Animator>().SetTrigger("Normal");
				}
				else
				{
					GetComponent<Animator>().SetTrigger("Upgrade");    
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Error Message Is : " + ex.Message + " In " + gameObject.name + " Stack Is : " + ex.StackTrace);
			}
		}
		else
		{
			CardProgress.gameObject.SetActive(false);
			CardUpgradeProgress.gameObject.SetActive(false);
			GetComponent<Animator>().SetTrigger("Disabled");
		}
	}

    protected override void OnInitialize()
    {
        SetDetail(true);
    }
    /// <summary>
    /// loadAsync true loads the sprite through AsyncUtils and assigns it in a callback, so the old
    /// sprite shows until it arrives; false loads it with Resources.Load before returning.
    /// </summary>
    public void SetDetail(bool loadAsync = true)
    {
        // Turns the item on at every refresh, so hiding it elsewhere lasts only until the next
        // SetDetail.
        gameObject.SetActive(true);
        if (FsmTarget == null)
        {
            FsmTarget = GetComponent<PlayMakerFSM>();
        }
        // FSM errors are logged and not rethrown, so the label, sprite and sliders below still
        // update.
        try
        {
            FsmTarget.FsmVariables.GetFsmEnum(CardNameVariable).Value = model.CardName;
            FsmTarget.FsmVariables.GetFsmBool(IsOwnerName).Value = model.IsOwner;
            // The card counts as in arena when its ArenaLevel is at or below the player's, e.g.
            // card 2 and player 3 gives true.
            FsmTarget.FsmVariables.GetFsmBool(InArenaName).Value = (model.ArenaLevel <= ValueUtility.Instance.GetPlayer.ArenaLevel);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error Message Is : " + ex.Message + " In " + gameObject.name + " Stack Is : " + ex.StackTrace);
        }
        if (DefLevel == null)
        {
            DefLevel = CardLevel.text;
        }
        CardLevel.text = model.Level.ToString() + DefLevel;
        if (model.IsOwner)
        {
            if (loadAsync)
            {
                CardProgress.gameObject.SetActive(true);
                CardUpgradeProgress.gameObject.SetActive(true);
                AsyncUtils.LoadResAsync<Sprite>(this, StaticValue.SprAddressCardImage + model.CardName.ToString(), (spr) =>
                    {
                        CardImage.sprite = spr;
                    });
            }
            else
            {
                CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
            }
            // A zero maximum is replaced by 1 so the slider has a usable range; the text reads the
            // slider's maximum, so 0 of 0 shows as 0 / 1.
            CardProgress.maxValue = model.UpgradeMaxProgress == 0 ? 1 : model.UpgradeMaxProgress;
            CardProgress.value = model.UpgradeCurrentProgress;
            CardProgressText.text = model.UpgradeCurrentProgress + " / " + CardProgress.maxValue;

            CardUpgradeProgress.maxValue = model.UpgradeMaxProgress == 0 ? 1 : model.UpgradeMaxProgress;
            CardUpgradeProgress.value = model.UpgradeCurrentProgress;
            CardUpgradeProgressText.text = model.UpgradeCurrentProgress + " / " + CardUpgradeProgress.maxValue;
            try
            {
                // Compares against the raw maximum, so a card at 0 / 0 gets the Upgrade trigger
                // even though its slider shows 0 / 1.
                if (model.UpgradeCurrentProgress < model.UpgradeMaxProgress)
                {
                    GetComponent<Animator>().SetTrigger("Normal");
                }
                else
                {
                    GetComponent<Animator>().SetTrigger("Upgrade");    
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Error Message Is : " + ex.Message + " In " + gameObject.name + " Stack Is : " + ex.StackTrace);
            }
        }
        else
        {
            if (loadAsync)
            {
                // Non-owned cards load from a separate path, with _gray appended to the card name.
                AsyncUtils.LoadResAsync<Sprite>(this, StaticValue.SprAddressDisableCardImage + model.CardName + "_gray", (spr) =>
                    {
                        CardImage.sprite = spr;
                    });
            }
            else
            {
                CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressDisableCardImage + model.CardName + "_gray");
            }
            CardProgress.gameObject.SetActive(false);
            CardUpgradeProgress.gameObject.SetActive(false);
            GetComponent<Animator>().SetTrigger("Disabled");
        }
    }
    public void OnClick()
    {
        // Sets the static view flag on CardPanelController before the popup message goes out.
        CardPanelController.ViewMoode = true;
        // InMyArena uses the same comparison as the in_arena FSM variable set in SetDetail.
        Message.Send(StaticValue.CardPanelPopupMessage, new CardMessage()
        {
            Card = model,
            IsOwner = model.IsOwner,
            InMyArena = (model.ArenaLevel <= ValueUtility.Instance.GetPlayer.ArenaLevel),
            CardObjet = this.gameObject
        });
    }
    protected override void OnModelChanged()
    {
        SetDetail(true);
        base.OnModelChanged();
    }
	public void Infoclick()
	{
		if(CardInfoPanel!=null)
			CardInfoPanel.SetActive(true);
		// The info popup reads the card through a static field, so only the most recently clicked
		// card is kept there.
		CardInfoPopupController.Model=model;
	}
}
