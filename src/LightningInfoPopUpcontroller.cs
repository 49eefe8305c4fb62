/*
 * Fills a card info popup with area-damage, radius, crown-tower-damage, duration and elixir values
 * from the shared card model, and loads the card picture by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightningInfoPopUpcontroller : MyCodeContorolController<CardModel>
{
	public Text AreaDamage;
	public Text Radius;
	public Text CrownnTowerDamage;
	public Text ElixirCost;
	public Text Duration;
	public Image CardImage;

	protected override void OnInitialize()
	{
	    this.gameObject.SetActive(true);
        base.OnInitialize();
		// Resets scale and zeroes both offsets so the popup fills its parent's anchor area,
		// however it was parented.
		transform.localScale = new Vector3 (1f, 1f, 1f);
		gameObject.GetComponent<RectTransform> ().offsetMax = new Vector2 (0f, 0f);
		gameObject.GetComponent<RectTransform> ().offsetMin = new Vector2 (0f, 0f);
     
     

	    AreaDamage.text = model.AreaDamage.ToString();
	    Radius.text = model.Radius.ToString();
	    CrownnTowerDamage.text = model.CrownTowerDamage.ToString();
	    Duration.text = model.Duration.ToString();
	    ElixirCost.text = model.ElixirCost.ToString();
       
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
	}
}
