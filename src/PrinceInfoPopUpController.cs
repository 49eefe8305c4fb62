/*
 * Shows the prince card's stats in a popup. Like the other info popups, it activates itself,
 * resets scale and offsets to fill its anchors, writes each stat and loads the card sprite by
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrinceInfoPopUpController : MyCodeContorolController<CardModel>
{
    public Text HitPoint;
    public Text DamagePerSecond;
    public Text Damage;
    public Text Range ;
    public Text HitSpeed;
    public Text DeployTime;
    public Text Shield;
    public Text ElixirCost;
    public Text DamageWithCharge;

    public Image CardImage;

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        base.OnInitialize();
        this.transform.localScale = new Vector3(1f, 1f, 1f);
        // Zeroed offsets stretch the popup to its anchors after it is placed under a parent.
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0f,0f);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0f,0f);

        HitPoint.text = model.Hitpoint.ToString();
        Damage.text = model.Damage.ToString();
        // Damage per second is floored before display, so 123.7 shows as "123". The other values
        // use their default ToString.
        DamagePerSecond.text = System.Math.Floor(model.DamagePerSecond).ToString();
        Range.text = model.RangeTile.ToString();
        DeployTime.text = model.DeployTime.ToString();
        Shield.text = model.ShieldHitpoint.ToString();
        HitSpeed.text = model.HitSpeed.ToString();
        ElixirCost.text =  model.ElixirCost.ToString();
        DamageWithCharge.text =  model.DamageWithCharge.ToString();

        // A missing sprite at this path leaves the image with a null sprite.
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
    }   
}
