/// <summary>
/// Eleven chat kinds in declared order, GameStart = 0 through DuringGame = 10.
/// </summary>
public enum ChatType
{
    GameStart,
    Win,
    Lose,
    GetStar,
    LossStar,
    ReplyToHappy,
    ReplyToSad,
    ReplyToAngry,
    ReplyToSurprised,
    ReplyToLike,
    DuringGame
}
