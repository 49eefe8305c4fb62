/*
 * Fills a card info popup from a CardModel when the controller is initialized with it. It shows
 * the object, resets its scale and rect, writes each stat to its Text field and loads the card
 * sprite from Resources by card name.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class FireSpiritsInfoPopUpcontroller : Controller<CardModel>
{
    public Text HitPoint;
    public Text Target;
    public Text Damage;
    public Text Range;
    public Text Count;
    public Text DeployTime;
    public Text Speed;
    public Text CardTypeText;
    public Text CardRarity;
    public Text ElixirCost;
    public EnergyBar CardProgress;
    public Image CardImage;
    protected override void OnInitialize() {
        gameObject.SetActive(true);
        transform.localScale = new Vector3(1, 1, 1);
        // Zero offsets put the rect's edges exactly on its anchors, so the popup covers the whole
        // anchored area whatever size the prefab had.
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
        HitPoint.text = model.Hitpoint.ToString();
        Damage.text = model.Damage.ToString();
        Target.text = model.Target.ToString();
        Range.text = model.RangeTile.ToString();
        DeployTime.text = model.DeployTime.ToString();
        Speed.text = model.Speed.ToString();
        CardTypeText.text = model.Type.ToString();
        CardRarity.text = model.Rarity.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        // The sprite path is the card image folder prefix followed by the CardName enum's text.
        CardImage.sprite =
            Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
    }
}
