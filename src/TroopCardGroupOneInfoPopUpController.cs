/*
 * Fills a troop card's info popup from its CardModel once, when the controller initialises. It
 * resets the popup's scale and stretches it over its anchored area, writes each stat as text, and
 * loads the card art from Resources using StaticValue.SprAddressCardImage plus the card name.
 */
using CodeControl;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TroopCardGroupOneInfoPopUpController : MyCodeContorolController<CardModel>
{
    #region Fields

    public Text HitPoint;
    public Text DamagePerSecond;
    public Text Damage;
    public Text Range;
    public Text HitSpeed;
    public Text DeployTime;
    public Text ElixirCost;
    public Image CardImage;

    #endregion

    #region OnInitialize

    protected override void OnInitialize()
    {
        base.OnInitialize();
        
        this.transform.localScale = new Vector3(1,1,1);

        // Zero offsets put the RectTransform's edges on its anchors, so the popup fills the
        // anchored area.
        this.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        this.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

        HitPoint.text = model.Hitpoint.ToString();
        Damage.text = model.Damage.ToString();
        // Damage per second is floored before display, so 37.8 shows as 37.
        DamagePerSecond.text = Math.Floor(model.DamagePerSecond).ToString();
        Range.text = model.RangeTile.ToString();
        DeployTime.text = model.DeployTime.ToString();
        HitSpeed.text = model.HitSpeed.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName);
    }

    #endregion
}
