/*
 * Fills a card info popup from its CardModel when the base controller initializes it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class WitchInfoPopUpController : MyCodeContorolController<CardModel> {
    public Text HitPoint;
    public Text DamagePerSecond;
    public Text Halo;
    public Text Damage;
    public Text Range;
    public Text HitSpeed;
    public Text DeployTime;
    public Text ElixirCost;
    public Image CardImage;

    /// <summary>
    /// The object is activated before base initialization, then reset to unit scale with zero
    /// offsets so it stretches to its anchors.
    /// </summary>
    protected override void OnInitialize() {
        gameObject.SetActive(true);
        base.OnInitialize();
        transform.localScale = new Vector3(1, 1, 1);
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        HitPoint.text = model.Hitpoint.ToString();
        Damage.text = model.Damage.ToString();
        Halo.text = model.HaloHitpoint.ToString();
        // Damage per second is floored, so 12.7 shows as 12.
        DamagePerSecond.text = Math.Floor(model.DamagePerSecond).ToString();
        Range.text = model.RangeTile.ToString();
        DeployTime.text = model.DeployTime.ToString();
        HitSpeed.text = model.HitSpeed.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        // Resources.Load returns null for a missing sprite, so the image then gets no sprite.
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
    }
}
