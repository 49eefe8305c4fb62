using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Data for play without a server: the player from Resources "player", and blank chests.
/// </summary>
public static class OfflineData
{
    private static PlayerModel player;

    public static PlayerModel Player
    {
        get
        {
            if (player == null)
            {
                var txt = Resources.Load<TextAsset>("player");
                player = txt != null ? JsonConvert.DeserializeObject<PlayerModel>(txt.text) : new PlayerModel();
            }
            return player;
        }
    }

    public static FreeChestModel GetFreeChest()
    {
        return new FreeChestModel();
    }

    public static CrownChestModel GetCrownChest()
    {
        return new CrownChestModel();
    }
}
