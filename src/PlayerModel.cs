/*
 * Carries the player's server-side state as plain settable properties with no logic. Other code
 * reaches it through ValueUtility.Instance.GetPlayer: FinishBattle sends its PlayerId, ShopService
 * replaces its Shop, and OblanixLocalNotif reads Setting.Notifications.
 */
using System.Collections.Generic;
using CodeControl;

/// <summary>
/// The player as the server sends it, with cards, chests, shop and clan data.
/// </summary>
public class PlayerModel : Model
{
    /// <summary>
    /// OfflineData.Player is built with this constructor, so that blank player has null lists and
    /// nested models and zero counts.
    /// </summary>
    public PlayerModel()
    {

    }
    public int PlayerId { get; set; }
    public string Name { get; set; }
    public string Phone { get; set; }
    public string Password { get; set; }

    public int Coins { get; set; }
    public int Gems { get; set; }
    public int Level { get; set; }
    public int OldLevel { get; set; }
    public int CurrentExperience { get; set; }
    public int OldExperience { get; set; }

    public int Trophy { get; set; }
    public int HighestTrophy { get; set; }
    public int SeasonTrophy { get; set; }
    public int Rank { get; set; }
    public int ChangeRank { get; set; }
    public int Wins { get; set; }
    public int LastWins { get; set; }
    public int ArenaLevel { get; set; }
    public ArenaThreeCondition ArenaThree { get; set; }
    public int OpenedWinChestCount { get; set; }
    public int DailyVideoAdsViews { get; set; }
    public bool IsInvited { get; set; }

    /// <summary>
    /// Nullable, unlike PlayerId, so it may hold no value at all.
    /// </summary>
    public int? ClanId { get; set; }
    public string ClanName { get; set; }
    public ClanImageModel ClanImage { get; set; }
    /// <summary>
    /// Defaults to NoClan, value 0, when not set.
    /// </summary>
    public PostInClan Post { get; set; }
    public int TotalDonation { get; set; }
    public int DonationPerWeek { get; set; }
    /// <summary>
    /// Row number in a clan member list, set by the client.
    /// </summary>
    public int Number { get; set; }

    public List<CardModel> CardsFound { get; set; }
    public List<WinChestModel> CurrentWinChests { get; set; }
    public List<FreeChestModel> FreeChests { get; set; }
    public CrownChestModel CrownChest { get; set; }
    public List<AchievementsModel> Achievements { get; set; }
    public List<InboxMessagModel> InboxMessages { get; set; }

    /// <summary>
    /// OblanixLocalNotif treats a null Setting as notifications switched on.
    /// </summary>
    public SettingModel Setting { get; set; }
    public ExtraSetting ExtraSettings { get; set; }
    /// <summary>
    /// GetShope overwrites this only when a shop arrives; a failed request keeps the old one.
    /// </summary>
    public ShopModel Shop { get; set; }
}
