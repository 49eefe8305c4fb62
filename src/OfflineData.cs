/// <summary>
/// Data for play without a server: a blank player and blank chests. ValueUtility.GetOffline is
/// always false, so the offline branches that read it never run.
/// </summary>
public static class OfflineData
{
    public static readonly PlayerModel Player = new PlayerModel();

    public static FreeChestModel GetFreeChest()
    {
        return new FreeChestModel();
    }

    public static CrownChestModel GetCrownChest()
    {
        return new CrownChestModel();
    }
}
