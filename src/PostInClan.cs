/// <summary>
/// NoClan is 0, so a new PlayerModel's Post starts as NoClan.
/// </summary>
public enum PostInClan
{
    NoClan,
    Member,
    Elder,
    CoLeader,
    Leader
}
