/*
 * Shows the preview of the next card in a level. On initialize it moves under the "NextCard"
 * object, stretches to fill it, and loads the card and elixir-cost sprites by name. It sets the
 * Animator mode to -1 and then to 1, with a 1.25 s delay while LevelController has created fewer
 * than four cards.
 */
using UnityEngine;
using System.Collections;
using CodeControl;
using UnityEngine.UI;
using System.Collections.Generic;

public class PreviewLevelCardController : Controller<PreviewLevelCardModel>
{
    public Image cardImage;
    public Image elixirCost;
    public Animator animator;
    public RectTransform recTransform;
    Dictionary<string, Sprite> cardsImage = new Dictionary<string, Sprite>();
	
	protected override void OnInitialize()
	{
        // GameObject.Find needs active objects named "NextCard" and "LevelController" in the
        // scene. Otherwise the GetComponent calls fail.
        transform.SetParent(GameObject.Find("NextCard").GetComponent<Transform>());
        recTransform.offsetMin = new Vector2(0, 0);
        recTransform.offsetMax = new Vector2(0, 0);
        // The Animator starts at -1 so that the later switch to 1 is a visible change.
        setAnimatorMode(-1);
        LevelController levelController = GameObject.Find("LevelController").GetComponent<LevelController>();
        // E.g. with createdCard at 2 the mode changes after 1.25 s, and with 4 or more it changes
        // at once.
        if (levelController.createdCard < 4)
        {
            StartCoroutine(setAnimatorModeWithDelay(1, 1.25f));
        }
        else
        {
            setAnimatorMode(1);
        }
        cardImage.sprite = Resources.Load<Sprite>("Sprites/Cards/InGame/spr_" + model.Card.Model.CardName);
        // The elixir sprite name ends in the cost, e.g. a cost of 3 loads
        // "Sprites/Numbers/ElixirCount3".
        elixirCost.sprite = Resources.Load<Sprite>("Sprites/Numbers/ElixirCount" + model.Card.Model.ElixirCost);
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
    /// <summary>
    /// A zero delay waits one frame and any other delay waits scaled seconds. The coroutine stops
    /// if this object is destroyed or deactivated first.
    /// </summary>
    IEnumerator setAnimatorModeWithDelay(int mode, float delay = 0)
    {
        if (delay == 0)
        {
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(delay);
        }
        setAnimatorMode(mode);
    }
    /// <summary>
    /// The value goes to the Animator's integer parameter "mode", which its transitions read.
    /// </summary>
    public void setAnimatorMode(int mode)
    {
        switch (mode)
        {
            case 0:
                break;
            case 1:
                break;
            default:
                break;
        }
        animator.SetInteger("mode", mode);
    }
    /// <summary>
    /// Gives other code access to the protected model.
    /// </summary>
    public PreviewLevelCardModel getModel()
    {
        return model;
    }
}
