/*
 * Plain record of one battle: player and AI decks as strings, each side's stars, start and end
 * times, extreme and real-time flags, the opponent and the arena.
 */
using System;
using Newtonsoft.Json;

public class BattleResult
{
    public BattleResult()
    {
    }

    public int Id { get; set; }

    public int PlayerId { get; set; }
    public string Deck { get; set; }
    public string AiDeck { get; set; }
    public int PlayerStars { get; set; }
    public int EnemyStars { get; set; }
    public DateTime BattleStartDate { get; set; }
    public DateTime BattleEndDate { get; set; }

    public bool IsExtreme { get; set; }
    public bool IsRealTime { get; set; }
    public int OpponentId { get; set; }
    public int Arena { get; set; }
}
