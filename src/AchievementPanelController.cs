/*
 * Fetches the player's achievements on the first click, stores the returned list on the player,
 * and builds one row per distinct title, giving each row every achievement that shares that title.
 */
using EazyTools.SoundManager;
using System.Linq;
using UnityEngine;

public class AchievementPanelController : MonoBehaviour
{
    public AchievmentItemController AchievementPref;
    public Transform Parent;




    void Start()
    {
        
    }

    /// <summary>
    /// Set before the request is sent, so later clicks never fetch or build rows again, even if the
    /// list comes back null.
    /// </summary>
    private bool IsGet;
    public void AchievementClick()
    {
        if (IsGet)
            return;

        IsGet = true;

        AchievementService.GetAchievements(ValueUtility.Instance.GetPlayer.PlayerId, list =>
        {
            var achievements = ValueUtility.Instance.GetPlayer.Achievements = list;
            if (achievements != null)
                foreach (var item in achievements.GroupBy(t => t.Config.Title))
                {
                    var row = Instantiate(AchievementPref, Parent).GetComponent<AchievmentItemController>();
                    row.model = item.ToList();
                }
        });
    }
}
