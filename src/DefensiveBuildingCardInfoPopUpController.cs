/*
 * Fills a defensive-building info popup from its CardModel on initialize. It shows and rescales
 * the popup, stretches it to its anchors, writes the stats including lifetime as text and loads
 * the card image from Resources by name.
 */
using CodeControl;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DefensiveBuildingCardInfoPopUpController : MyCodeContorolController<CardModel>
{
    public Text HitPoint, DamagePerSecond, Damage, Range, HitSpeed, DeployTime, LifeTime, ElixirCost;
    public Image CardImage;
    protected override void OnInitialize()
    {
        base.OnInitialize();
        gameObject.SetActive(true);
        transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
        HitPoint.text = model.Hitpoint.ToString();
        // Rounded down with Math.Floor, so 12.9 damage per second shows as 12.
        DamagePerSecond.text = Math.Floor(model.DamagePerSecond).ToString();
        Damage.text = model.Damage.ToString();
        Range.text = model.RangeTile.ToString();
        HitSpeed.text = model.HitSpeed.ToString();
        DeployTime.text = model.DeployTime.ToString();
        LifeTime.text = model.Lifetime.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());

    }
}
