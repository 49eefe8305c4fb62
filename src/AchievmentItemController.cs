/*
 * Shows one achievement row, which may cover one achievement or a set of levelled ones. Assigning
 * the model list re-renders the row through SetDetail. GetShowAchi picks which entry to display,
 * and SetDetail fills the texts, progress bar, award button, complete badge and star colours from
 * that entry. CompleteCick sends a claim for the lowest finished, unclaimed level. On success it
 * updates the local achievement and player totals, broadcasts the player change, and re-renders so
 * the next level takes over.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class AchievmentItemController : UnityEngine.MonoBehaviour
{

    public Text                Gem;
    public Text                Experience;
    public Text                Progresstext;
    public Text                Complete;
    public RtlText             Titile;
    public RtlText             Description;
    public EnergyBar           AchievementProgress;
    public UnityEngine.UI.Image          Star1;
    public UnityEngine.UI.Image Star2;
    public UnityEngine.UI.Image          Star3;
    public UnityEngine.Color   EnableColor  = UnityEngine.Color.yellow;
    public UnityEngine.Color   DisableColor = UnityEngine.Color.gray;
    public UnityEngine.UI.Button   AwardButton;

    private List<AchievementsModel> _model;

    /// <summary>
    /// Setting this always calls SetDetail, so assigning even the same list again refreshes the UI.
    /// </summary>
    public List<AchievementsModel> model
    {
        get { return _model; }
        set
        {
            _model = value;
            SetDetail();
        }
    }

    /// <summary>
    /// Returns null for a null or empty list. With several entries it shows the lowest-level
    /// unclaimed one; once every level is claimed it falls back to the highest level.
    /// </summary>
    private AchievementsModel GetShowAchi()
    {
        if (model == null)
        {
            return null;
        }
        if (model.Count == 1)
        {
            return model.First();
        }
        if (model.Count > 1)
        {
            return model.OrderBy(t => t.Config.Level).FirstOrDefault(t => !t.GetAward) ?? model.OrderBy(t => t.Config.Level).Last();
        } 
        return null;
    }

    public void SetDetail()
    {
        var shown = GetShowAchi();
        // With nothing to show the method returns early, so the object keeps whatever scale and
        // active state it had.
        if (shown == null)
        {
            return;
        }
        transform.localScale = new UnityEngine.Vector3(1,1,1);
        gameObject.SetActive(true);

        // Levelled sets append the level to the lookup key. For example, title Win at level 2
        // reads key Win_2, and the description reads De_Win_2. A single achievement uses the bare
        // title.
        Titile.text = ValueUtility.Instance.PersianCardName(shown.Config.Title.ToString() + (this.model.Count == 1 ? string.Empty : "_" + shown.Config.Level));
        Description.text =
            ValueUtility.Instance.PersianCardName("De_" + shown.Config.Title.ToString() + (this.model.Count == 1 ? string.Empty : "_" + shown.Config.Level));

        Gem.text = shown.Config.Gem.ToString();
        Experience.text = shown.Config.Experience.ToString();
        Progresstext.text = shown.CurrentProgress + " / " + shown.Config.TotalProgress;
        AchievementProgress.valueMax = shown.Config.TotalProgress;
        AchievementProgress.valueCurrent = shown.CurrentProgress;

        // The button appears only when progress has reached the total and the reward has not been
        // claimed. Otherwise it is hidden. Both branches tolerate a missing button.
        if (shown.CurrentProgress >= shown.Config.TotalProgress && !shown.GetAward)
        {
            if (AwardButton != null)
                AwardButton.gameObject.SetActive(true);
        }
        else
        {
            if (AwardButton != null)
                AwardButton.gameObject.SetActive(false);
        }

        if (model.All(t => t.GetAward) && Complete != null)
        {
            Complete.gameObject.SetActive(true);
        }

        // A single achievement gets 3 stars only when progress exactly equals the total. For sets,
        // the star count is the level of the highest finished but unclaimed entry. For example,
        // with level 1 claimed, level 2 finished and level 3 unfinished, the row shows 2 stars. It
        // shows 0 when no entry qualifies.
        if (model.Count == 1)
        {
            SetStar(shown.CurrentProgress == shown.Config.TotalProgress ? 3 : 0);
        }
        else if (model.Count > 1)
        {
            var t = model.OrderBy(o=>o.Config.Level).LastOrDefault(o=> o.CurrentProgress >= o.Config.TotalProgress && !o.GetAward);
            SetStar(t == null ? 0:t.Config.Level);
        }
    }

    /// <summary>
    /// Each star is lit when starCount reaches its position, so any value of 3 or more lights all
    /// three and 0 or less dims all three. Null stars are skipped.
    /// </summary>
    void SetStar(int starCount)
    {
        if (Star1 != null && starCount >= 1)
            Star1.color = EnableColor;
        else if(Star1 != null)
            Star1.color = DisableColor;
        if (Star2 != null && starCount >= 2)
            Star2.color = EnableColor;
        else if (Star2 != null)
            Star2.color = DisableColor;
        if (Star3 != null && starCount >= 3)
            Star3.color = EnableColor;
        else if (Star3 != null)
            Star3.color = DisableColor;

    }

    /// <summary>
    /// Claims the reward for the lowest finished, unclaimed level. The button is disabled until
    /// the server answers so the request cannot be sent twice.
    /// </summary>
    public void CompleteCick()
    {
        if (model == null)
        {
            return;
        }

        if (model.Count == 1)
        {
            var t = model.First();
            if (!t.GetAward && t.CurrentProgress >= t.Config.TotalProgress)
            {
                AwardButton.enabled = false;
                AchievementService.Complete(ValueUtility.Instance.GetPlayer.PlayerId, t.AchievementsModelId, res =>
                {
                    AwardButton.enabled = true;
                    // A negative result means the server refused; local state stays unchanged and
                    // the claim can be tried again.
                    if (res < 0)
                    {
                        return;
                    }
                    // The gem animation and local rewards are applied only after the server
                    // accepts. Gems and experience are added on the client from the config values.
                    AwardButton.GetComponent<PlayMakerFSM>().SendEvent("ShowGems");
                    t.GetAward = true;
                    ValueUtility.Instance.GetPlayer.Gems += t.Config.Gem;
                    ValueUtility.Instance.GetPlayer.CurrentExperience += t.Config.Experience;
                    // Other listeners learn of the new gem and experience totals through this
                    // message.
                    CodeControl.Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });
                    // Re-rendering after GetAward is set moves a levelled row on to the next
                    // unclaimed level.
                    SetDetail();
                });
            }
        }
        else if (model.Count > 1)
        {
            // The same selection the award button relies on: the lowest level that is finished and
            // not yet claimed.
            var t = model.OrderBy(tt => tt.Config.Level).FirstOrDefault(tt=>!tt.GetAward && tt.CurrentProgress >= tt.Config.TotalProgress);
            if (t == null)
            {
                return;
            }
            if (!t.GetAward && t.CurrentProgress >= t.Config.TotalProgress)
            {
                AwardButton.enabled = false;
                AchievementService.Complete(ValueUtility.Instance.GetPlayer.PlayerId, t.AchievementsModelId, res =>
                {
                    AwardButton.enabled = true;
                    if (res < 0)
                    {
                        return;
                    }
                    AwardButton.GetComponent<PlayMakerFSM>().SendEvent("ShowGems");
                    t.GetAward = true;
                    ValueUtility.Instance.GetPlayer.Gems += t.Config.Gem;
                    ValueUtility.Instance.GetPlayer.CurrentExperience += t.Config.Experience;
                    CodeControl.Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });
                    SetDetail();
                });
            }
        }
    }
}
