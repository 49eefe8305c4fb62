/*
 * Fills a freeze spell popup from a CardModel on initialization: it shows radius, duration and
 * elixir cost and loads the card sprite by name after resetting the layout.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class FreezeInfoPopUpcontroller : MyCodeContorolController<CardModel>
{
    public Text Radius;
    public Text ElixirCost;
    public Text Duration;
    public Image CardImage;

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        transform.localScale = new Vector3(1, 1, 1);
        gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
        gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
        // The base initialization runs after the scale and rect reset and before any text is
        // written.
        base.OnInitialize();
        Radius.text = model.Radius.ToString();
        Duration.text = model.Duration.ToString();
        ElixirCost.text = model.ElixirCost.ToString();
        CardImage.sprite =
            Resources.Load<Sprite>(StaticValue.SprAddressCardImage + model.CardName.ToString());
    }
}
