/*
 * Fills a building card's stats popup from its CardModel: it shows and stretches the popup, writes
 * each stat as text, loads the card sprite synchronously and only then runs the base
 * initialization.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuildingCardInfoPopUpController : MyCodeContorolController<CardModel>
{
    public Text HitPoint;
    public Text DamagePerSecond;
    public Text Damage;
    public Text Range;
    public Text HitSpeed;
    public Text DeployTime;
    public Text LifeTime;
    public Text ElixirCost;
    public Image CardImage;
    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        transform.localScale = new Vector3(1, 1, 1);
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        HitPoint.text = model.Hitpoint.ToString();
        Damage.text = model.Damage.ToString();
        // The damage per second is floored, so 45.9 is displayed as "45".
        DamagePerSecond.text = Math.Floor(model.DamagePerSecond).ToString();
        Range.text = model.RangeTile.ToString();
        DeployTime.text = model.DeployTime.ToString();
        HitSpeed.text = model.HitSpeed.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
        base.OnInitialize();
    }
}
