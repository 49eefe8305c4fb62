/*
 * Fills a card stats popup from its CardModel when it is initialized: it shows the popup,
 * stretches it to its parent anchors, writes each stat as text and loads the card sprite from
 * Resources.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BalloonInfoPopUpcontroller : MyCodeContorolController<CardModel>
{
    public Text HitPoint;
    public Text DamagePerSecond;
    public Text Damage;
    public Text Range;
    public Text HitSpeed;
    public Text DeployTime;
    public Text ElixirCost;
    public Text DeathDamage;
    public Image CardImage;
    protected override void OnInitialize()
    {
        // The base initialization runs before any field is written here.
        base.OnInitialize();
        gameObject.SetActive(true);
        transform.localScale = new Vector3(1, 1, 1);
        // Zero offsets make the rect's edges sit exactly on its anchors.
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        HitPoint.text = model.Hitpoint.ToString();
        Damage.text = model.Damage.ToString();
        // The fraction is dropped rather than rounded, so 123.7 shows as "123".
        DamagePerSecond.text = Math.Floor(model.DamagePerSecond).ToString();
        Range.text = model.RangeTile.ToString();
        DeployTime.text = model.DeployTime.ToString();
        HitSpeed.text = model.HitSpeed.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        DeathDamage.text = model.DeathDamage.ToString();
        var request = Resources.LoadAsync<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
        // Reading asset straight after LoadAsync blocks until the load finishes. If no sprite
        // exists at that path, the image gets null.
        CardImage.sprite = (Sprite)request.asset;
    }
}
