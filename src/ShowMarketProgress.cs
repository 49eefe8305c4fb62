/*
 * Sets showProgress to true unless the current publishing market is the Soomla one, then finishes
 * at once.
 */
using HutongGames.PlayMaker;
public class ShowMarketProgress : FsmStateAction
{
    [RequiredField]
    public FsmBool showProgress;

    public override void Reset()
    {
        showProgress = null;
    }

    public override void OnEnter()
    {
        showProgress.Value = !InitMarketBehavior.Instance.PublishingMarket.IsSoomlaMarket();
        Finish();
    }
}
