/*
 * Shows a troop card's stats after the shared base setup: hit points, damage, damage per second,
 * range, hit speed, deploy time, elixir and crown-tower damage. It then loads the card image from
 * resources by card name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MinerInfoPopUpController : MyCodeContorolController<CardModel>
{
	public Text HitPoint;
	public Text DamagePerSecond;
	public Text Damage;
	public Text Range;
	public Text HitSpeed;
	public Text DeployTime;
	public Text ElixirCost;
	public Text CrownTowerDamage;
	public Image CardImage;

	protected override void OnInitialize()
	{

        this.gameObject.SetActive(true);
        base.OnInitialize();
	    // Same layout reset as the other popups: unit scale and zero offsets stretch it across its
	    // anchors.
	    transform.localScale = new Vector3(1f, 1f, 1f);
	    gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
	    gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);


        HitPoint.text = model.Hitpoint.ToString();
		Damage.text = model.Damage.ToString();
		// Floor drops the fraction so the label shows a whole number; for example, 123.7 becomes
		// "123".
		DamagePerSecond.text = Math.Floor(model.DamagePerSecond).ToString();
		Range.text = model.RangeTile.ToString();
		DeployTime.text = model.DeployTime.ToString();
		HitSpeed.text = model.HitSpeed.ToString();
		ElixirCost.text = model.ElixirCost.ToString();
		CrownTowerDamage.text = model.CrownTowerDamage.ToString();
		CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
	}
}
