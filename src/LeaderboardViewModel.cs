/*
 * Leaderboard payload: the top players, the top clans and the player's own ranking list.
 */
using System.Collections.Generic;

public class LeaderboardViewModel
{
    public LeaderboardViewModel()
    {
    }

    public List<PlayerModel> TopPlayer { get; set; }

    public List<ClanModel> TopClans { get; set; }
    public List<PlayerModel> MyRankingList { get; set; }
}
