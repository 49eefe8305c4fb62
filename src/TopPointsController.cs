using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;

/// <summary>
/// Fills the leaderboard's clan, player and own-ranking rows from ValueUtility and hides every row
/// left without data.
/// </summary>
public class TopPointsController : MonoBehaviour
{
    #region Fields

    List<PlayerItemController> _players;
    List<PlayerItemController> _myRanking;
    public GameObject ClanPanel;
    public GameObject PlayerPanel;
    public GameObject MyScorePanel;
    public GameObject Fade;
    List<ClanItemController> _clans;

    /// <summary>
    /// Set once the first GetTops reply arrives, even a null one, so later Leaderboard clicks never
    /// fetch again.
    /// </summary>
    bool sets = false;
    public string ShowTriggerName = "Show";
    public string HideTriggerName = "Hide";

    #endregion

    #region Start

    void Start()
    {
        _players = PlayerPanel.GetComponentsInChildren<PlayerItemController>().ToList();
        _clans = ClanPanel.GetComponentsInChildren<ClanItemController>().ToList();
        _myRanking = MyScorePanel.GetComponentsInChildren<PlayerItemController>().ToList();
        // Both listeners are removed in OnDestroy; keep the two lists in step.
        Message.AddListener<ClickMessage>(OnClick);
        Message.AddListener("Reload", SetDetail);
    }

    #endregion

    #region OnDestroy

    void OnDestroy()
    {
        Message.RemoveListener<ClickMessage>(OnClick);
        Message.RemoveListener("Reload", SetDetail);
    }

    #endregion

    #region Update

    void Update()
    {

    }

    #endregion

    #region OnClick

    void OnClick(ClickMessage clk)
    {
        if (clk.ButtonClickedName == ButtonName.Leaderboard)
        {
            // Only the first click fetches; a "Reload" message is what refreshes the rows after
            // that.
            if (!sets)
            {
                if (Fade != null)
                {
                    Fade.SetActive(true);
                    Fade.GetComponentInChildren<Animator>().SetTrigger(ShowTriggerName);
                }

                // The Fade shown above is hidden only by SetDetail or another button, so a null
                // reply leaves it showing.
                LeaderboardService.GetTops((tops) =>
                {
                    sets = true;
                    if (tops != null)
                    {
                        ValueUtility.Instance.TopClans = tops.TopClans;
                        ValueUtility.Instance.TopPlayers = tops.TopPlayer;
                        ValueUtility.Instance.MyScore = tops.MyRankingList;
                        SetDetail();
                    }
                });
            }
        }
        else
        {
            // Any button other than Leaderboard hides the fade.
            if (Fade == null)
            {
                return;
            }
            Fade.SetActive(false);
            Fade.GetComponentInChildren<Animator>(true).SetTrigger(HideTriggerName);
        }
    }
    #endregion

    #region SetDetail

    /// <summary>
    /// Each list keeps its own counter; rows from that counter onward are hidden at the end, so an
    /// empty list hides all its rows.
    /// </summary>
    void SetDetail()
    {
        var index = 0;
        var index1 = 0;
        var indez2 = 0;

        if (ValueUtility.Instance.TopClans.Count > 0)
        {
            // More entries than rows make ElementAt throw; the exception is logged and the counter
            // stays, so every extra entry logs once.
            foreach (var top in ValueUtility.Instance.TopClans)
            {
                try
                {
                    top.Rank = index1 + 1;
                    var s = _clans.ElementAt(index1);
                    s.Model = top;
                    s.SetDetail();
                    index1++;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Error Message Is : " + e.Message + " In " + this.gameObject.name + " Stack Is : " + e.StackTrace);
                }
            }
        }
        if (ValueUtility.Instance.TopPlayers.Count > 0)
        {
            foreach (var top in ValueUtility.Instance.TopPlayers)
            {
                try
                {
                    top.Rank = index + 1;

                    var s = _players.ElementAt(index);

                    s.Model = top;
                    s.SetDetail();
                    index++;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Error Message Is : " + e.Message + " In " + this.gameObject.name + " Stack Is : " + e.StackTrace);
                }
            }

        }

        // index21 is the player's position in MyScore, or -1 when absent since IndexOf(null) finds
        // nothing.
        var rnk = ValueUtility.Instance.GetPlayer.Rank;
        var index21 = ValueUtility.Instance.MyScore.IndexOf(ValueUtility.Instance.MyScore.FirstOrDefault(t => t.PlayerId == ValueUtility.Instance.GetPlayer.PlayerId));

        // The player's rank is at least their position plus one, so rank and list order agree.
        if (rnk < index21 + 1)
        {
            rnk = index21 + 1;
        }
        if (ValueUtility.Instance.MyScore.Count > 0)
        {
            foreach (var top in ValueUtility.Instance.MyScore)
            {
                try
                {
                    if (indez2 >= _myRanking.Count)
                    {
                        break;
                    }
                    // Ranks are counted from the player's entry: with rnk 40 and index21 2,
                    // entries 0..4 get 38..42.
                    top.Rank = indez2 - (index21) + rnk;
                    var s = _myRanking.ElementAt(indez2);
                    s.Model = top;
                    s.SetDetail();
                    indez2++;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Error Message Is : " + e.Message + " In " + this.gameObject.name + " Stack Is : " + e.StackTrace);
                }
            }
        }

        for (int i = index; i < _players.Count; i++)
        {
            _players.ElementAt(i).gameObject.SetActive(false);
        }

        for (int i = index1; i < _clans.Count; i++)
        {
            _clans.ElementAt(i).gameObject.SetActive(false);
        }

        for (int i = indez2; i < _myRanking.Count; i++)
        {
            _myRanking.ElementAt(i).gameObject.SetActive(false);
        }

        if (Fade == null)
        {
            return;
        }
        Fade.SetActive(false);
        Fade.GetComponentInChildren<Animator>(true).SetTrigger(HideTriggerName);
    }
    #endregion
}
