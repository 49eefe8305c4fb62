/*
 * Shows the rage card's radius, boost, duration, elixir cost and image in a popup that activates
 * itself and stretches to its anchors.
 */
using UnityEngine;
using UnityEngine.UI;

public class RageInfoPopUpController : MyCodeContorolController<CardModel>
{
    public Text Radius ;
    public Text Boost;
    public Text ElixirCost;
    public Text Duration;

    public Image CardImage;

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        base.OnInitialize();
        this.transform.localScale = new Vector3(1f, 1f, 1f);
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0f,0f);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0f,0f);

        Radius.text = model.Radius.ToString();
        Boost.text = model.Boost.ToString();
        Duration.text = model.Duration.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        // The image path is the card-image folder plus the card name.
        CardImage.sprite = Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
    }   

}
