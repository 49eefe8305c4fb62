/*
 * On controller initialization, fills an info popup with one card's stats, shield hit points
 * included, and its picture. It first activates the object, resets scale and zeroes the
 * RectTransform offsets so it fills its anchors.
 */
using System;
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class GuardsInfoPopUpController : MyCodeContorolController<CardModel>
{
    public Text HitPoint;
    public Text DamagePerSecond;
    public Text Damage;
    public Text Range;
    public Text HitSpeed;
    public Text DeployTime;
    public Text ElixirCost;
    public Text ShieldHitPoint;
    public Image CardImage;
    
    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        base.OnInitialize();
        transform.localScale = new Vector3(1, 1, 1);

        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);

        HitPoint.text = model.Hitpoint.ToString();
        Damage.text = model.Damage.ToString();
        // Floored for display, e.g. 30.9 shows 30.
        DamagePerSecond.text = (Math.Floor(model.DamagePerSecond)).ToString();
        Range.text = model.RangeTile.ToString();
        DeployTime.text = model.DeployTime.ToString();
        HitSpeed.text = model.HitSpeed.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        ShieldHitPoint.text = model.ShieldHitpoint.ToString();
        // Resources.Load returns null for a missing path, leaving the image without a sprite.
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
    }
}
