/*
 * Shows the player's gem or coin total, chosen by the static Gem flag, then hides the object. Gem
 * is shared by every instance, so it must be set before each initialization.
 */
using CodeControl;
using UnityEngine;
using UnityEngine.UI;

public class GemAndGoldStatsController : BaseController<GemAndGoldModel> {
    public static bool Gem;
    public Text Count;
    protected override void OnInitialize() {
        var count = Gem ? ValueUtility.Instance.GetPlayer.Gems :ValueUtility.Instance.GetPlayer.Coins ;
        Count.text = count.ToString();
        gameObject.SetActive(false);
    }
}
