/*
 * Fills a leaderboard screen with the top clans, the top players and the rows around the local
 * player, using fixed pools of row components found under three panels. A Leaderboard click
 * fetches the tops once through LeaderboardService, stores them on ValueUtility.Instance and calls
 * SetDetail. A "Reload" message re-renders from whatever ValueUtility already holds. SetDetail
 * binds each list entry to the next row, hides unused rows and hides the Fade overlay that the
 * click showed while loading. Listeners registered in Start are removed in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;

public class TopPointsController : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Row pools, in the hierarchy order GetComponentsInChildren returns; SetDetail fills them by
    /// index, and their counts cap how many entries can show.
    /// </summary>
    List<PlayerItemController> _players;
    List<PlayerItemController> _myRanking;
    public GameObject ClanPanel;
    public GameObject PlayerPanel;
    public GameObject MyScorePanel;
    public GameObject Fade;
    List<ClanItemController> _clans;

    /// <summary>
    /// Set when any response arrives, even a null one, so later Leaderboard clicks do not fetch
    /// again.
    /// </summary>
    bool fetched = false;
    public string ShowTriggerName = "Show";
    public string HideTriggerName = "Hide";

    #endregion

    #region Start

    void Start()
    {
        _players = PlayerPanel.GetComponentsInChildren<PlayerItemController>().ToList();
        _clans = ClanPanel.GetComponentsInChildren<ClanItemController>().ToList();
        _myRanking = MyScorePanel.GetComponentsInChildren<PlayerItemController>().ToList();
        Message.AddListener<ClickMessage>(OnClick);
        Message.AddListener("Reload", SetDetail);
    }

    #endregion

    #region OnDestroy

    void OnDestroy()
    {
        // Unregisters the two handlers added in Start, so the message bus no longer calls into
        // this destroyed component.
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
            if (!fetched)
            {
                if (Fade != null)
                {
                    // Shows the overlay and plays its show animation while the request is pending;
                    // SetDetail hides it again once data arrives.
                    Fade.SetActive(true);
                    Fade.GetComponentInChildren<Animator>().SetTrigger(ShowTriggerName);
                }

                LeaderboardService.GetTops((tops) =>
                {
                    fetched = true;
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
            // Any other button hides the overlay. GetComponentInChildren(true) is needed because
            // the object has just been deactivated, and the default search skips inactive
            // children.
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

    void SetDetail()
    {
        var playerIndex = 0;
        var clanIndex = 0;
        var myRankingIndex = 0;

        // Each entry gets Rank = position + 1 and is bound to the row at the same position. With
        // more entries than rows, ElementAt throws and the catch logs it. The entry's Rank is
        // already set, and clanIndex stops at the row count.
        if (ValueUtility.Instance.TopClans.Count > 0)
        {
            foreach (var top in ValueUtility.Instance.TopClans)
            {
                try
                {
                    top.Rank = clanIndex + 1;
                    var row = _clans.ElementAt(clanIndex);
                    row.Model = top;
                    row.SetDetail();
                    clanIndex++;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Error Message Is : " + e.Message + " In " + this.gameObject.name + " Stack Is : " + e.StackTrace);
                }
            }
        }
        // Same binding as the clans; playerIndex ends as the number of player rows filled.
        if (ValueUtility.Instance.TopPlayers.Count > 0)
        {
            foreach (var top in ValueUtility.Instance.TopPlayers)
            {
                try
                {
                    top.Rank = playerIndex + 1;

                    var row = _players.ElementAt(playerIndex);

                    row.Model = top;
                    row.SetDetail();
                    playerIndex++;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Error Message Is : " + e.Message + " In " + this.gameObject.name + " Stack Is : " + e.StackTrace);
                }
            }

        }

        // myIndex is the player's position in MyScore, or -1 when absent since IndexOf(null) finds
        // nothing.
        var myRank = ValueUtility.Instance.GetPlayer.Rank;
        var myIndex = ValueUtility.Instance.MyScore.IndexOf(ValueUtility.Instance.MyScore.FirstOrDefault(t => t.PlayerId == ValueUtility.Instance.GetPlayer.PlayerId));

        // Raises myRank so the first entry's rank is at least 1. With Rank 1 and myIndex 2 it
        // becomes 3, so entries are numbered 1, 2, 3 and on. If the player is absent (myIndex -1),
        // entries are numbered from myRank + 1.
        if (myRank < myIndex + 1)
        {
            myRank = myIndex + 1;
        }
        if (ValueUtility.Instance.MyScore.Count > 0)
        {
            foreach (var top in ValueUtility.Instance.MyScore)
            {
                try
                {
                    // Unlike the other two loops, this one stops at the row count instead of
                    // letting ElementAt throw.
                    if (myRankingIndex >= _myRanking.Count)
                    {
                        break;
                    }
                    // Ranks are counted from the player's entry: with myRank 40 and myIndex 2,
                    // entries 0..4 get 38..42.
                    top.Rank = myRankingIndex - (myIndex) + myRank;
                    var row = _myRanking.ElementAt(myRankingIndex);
                    row.Model = top;
                    row.SetDetail();
                    myRankingIndex++;
                }
                catch (System.Exception e)
                {
                    Debug.LogError("Error Message Is : " + e.Message + " In " + this.gameObject.name + " Stack Is : " + e.StackTrace);
                }
            }
        }

        // Rows past the filled count are deactivated; for example, 7 players in a pool of 10 hides
        // rows 7 to 9.
        for (int i = playerIndex; i < _players.Count; i++)
        {
            _players.ElementAt(i).gameObject.SetActive(false);
        }

        for (int i = clanIndex; i < _clans.Count; i++)
        {
            _clans.ElementAt(i).gameObject.SetActive(false);
        }

        for (int i = myRankingIndex; i < _myRanking.Count; i++)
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
