/*
 * Sets up one gem or gold item. It chooses a pack sprite by name from the sprites loaded at the
 * coin image address, writes the count, then hides the object at zero scale.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Linq;


public class GemAndGoldController : BaseController<GemAndGoldModel>
{
    public Text Count;
    public GameObject CardImage;


    protected override void OnInitialize()
    {
        switch (model.Type)        {
            case GemOrGold.Gem:

                // First throws if the loaded sprites contain none with this exact name.
                CardImage.GetComponent<Image>().sprite = AsyncUtils.LoadSpritesAsync(this, StaticValue.SprAddressCoinImage)
                         .First(t=>t.name=="spr_gem_pack1");
                break;
            case GemOrGold.Gold:

                CardImage.GetComponent<Image>().sprite = AsyncUtils.LoadSpritesAsync(this, StaticValue.SprAddressCoinImage)
                        .First(t => t.name == "spr_coin_pack1");
                break;
            default:
                // Any GemOrGold value other than Gem or Gold throws, so the count is never
                // written.
                throw new System.ArgumentOutOfRangeException();
        }
        Count.text = model.Count.ToString();
        // The item starts at zero scale and inactive. Something else must show and scale it.
        transform.localScale = new Vector3(0, 0, 0);
        gameObject.SetActive(false);


    }

}
