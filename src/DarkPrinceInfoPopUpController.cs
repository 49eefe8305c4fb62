/*
 * Fills a card-info popup from its CardModel when initialized. It shows and rescales the popup,
 * stretches it to its anchors, writes each stat as text and loads the card image from Resources by
 * card name.
 */
using CodeControl;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DarkPrinceInfoPopUpController : MyCodeContorolController<CardModel>
{
    public Text HitPoint, DamagePerSecond, Damage, Range, HitSpeed, DeployTime, ElixirCost, DamageWithCharge;
    public Image CardImage;

    protected override void OnInitialize()
    {
        base.OnInitialize();
        gameObject.SetActive(true);
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Zero offsets on both corners make the RectTransform fill its anchor area exactly.
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
        HitPoint.text = model.Hitpoint.ToString();
        Damage.text = model.Damage.ToString();
        // Damage per second is rounded down for display, so 41.7 shows as 41.
        DamagePerSecond.text = Mathf.Floor(model.DamagePerSecond).ToString();
        Range.text = model.RangeTile.ToString();
        DeployTime.text = model.DeployTime.ToString();
        HitSpeed.text = model.HitSpeed.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        DamageWithCharge.text = model.DamageWithCharge.ToString();
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());

    }
}
