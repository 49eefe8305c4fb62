/// <summary>
/// Seven values in declared order, HUD = 0 through FlagPanel = 6.
/// </summary>
public enum ClanImageLocation
{
    HUD,
    ClanInfo,
    ClanSetting,
    ClanSearch,
    LeaderClanTab,
    LeaderPlayerTab,
    FlagPanel
}
