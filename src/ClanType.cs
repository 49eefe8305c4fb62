/// <summary>
/// Three values in declared order: Open = 0, Close = 1, InviteOnly = 2.
/// </summary>
public enum ClanType
{
    Open,
    Close,
    InviteOnly
}
