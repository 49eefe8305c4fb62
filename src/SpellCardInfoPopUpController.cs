/*
 * Fills a spell-card info popup from the base class's model. It activates the popup, runs base
 * initialisation, resets scale, stretches the rect to fill its anchors, then writes the stats and
 * loads the card image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellCardInfoPopUpController : MyCodeContorolController<CardModel>
{
    public Text AreaDamage;
    public Text Radius;
    public Text CrownnTowerDamage;
    public Text ElixirCost;
    public Image CardImage;
    protected override void OnInitialize()
    {
        this.gameObject.SetActive(true);
       

        base.OnInitialize();
        transform.localScale = new Vector3(1, 1, 1);
        // Zero offsets make the rect fill its anchors exactly.
        this.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        this.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        
        AreaDamage.text = base.model.AreaDamage.ToString();
        Radius.text = base.model.Radius.ToString();
        CrownnTowerDamage.text = base.model.CrownTowerDamage.ToString();
        ElixirCost.text = base.model.ElixirCost.ToString();
        // Path is the sprite prefix plus the card name; if no sprite is found, the image gets a
        // null sprite.
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + base.model.CardName.ToString());
    }
}
