/*
 * Shows the poison card's stats in a popup that activates itself, resets its scale to 1 and zeroes
 * its RectTransform offsets to fill its anchored area, then writes each stat and loads the card
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class PoisonInfoPopUpController : MyCodeContorolController<CardModel>
{
    public Text AreaDamage;
    public Text Radius;
    public Text CrownnTowerDamage;
    public Text ElixirCost;
    public Text Duration;

    public Image CardImage;

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        base.OnInitialize();
        this.transform.localScale = new Vector3(1f, 1f, 1f);
        // Zero offsets make the rect match its anchors exactly, so the popup covers its parent's
        // anchored area.
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0f,0f);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0f,0f);

        AreaDamage.text = model.AreaDamage.ToString() ;
        Radius.text = model.Radius.ToString();
        CrownnTowerDamage.text = model.CrownTowerDamage.ToString();
        Duration.text =  model.Duration.ToString();
        ElixirCost.text =  model.ElixirCost.ToString();
        // The sprite path is the card-image folder plus the card name. Resources.Load returns null
        // when nothing is found there.
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
    }   

}
