/// <summary>
/// A player's details, numbered 0 to 11 as declared.
/// </summary>
public enum PlayerDetail
{
    Id,
    Name,
    Level,
    Exp,
    TotalExp,
    Trophy,
    Wins,
    ArenaLevel,
    Coin,
    Gem,
    ClanName,
    WinchestCount
}
