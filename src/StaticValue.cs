/*
 * Process-wide game settings, keys and small helpers, held as static members shared by every
 * caller with no instance state. Server, checker and link values live in private backing fields
 * seeded from private defaults, and their public setters fall back to those defaults on empty
 * input or, for the port, a value of zero or below. GetAdminID resolves an admin id map once and
 * caches it in AdminID, trying an editor helper component, PlayerPrefs and a StreamingAssets file
 * in turn. The remaining members are save-slot addresses, message names, resource path prefixes,
 * and price and text-wrapping helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeControl;
using UnityEngine;

public class StaticValue
{
    public static bool GiftedRate = true;
    /// <summary>
    /// Cache filled by GetAdminID; once it holds any entry, later calls hand it back without
    /// touching any source. The editor path replaces the whole dictionary object rather than adding
    /// to it.
    /// </summary>
    public static Dictionary<string, string> AdminID = new Dictionary<string, string>();
    public static bool IsUpgrade = false;

    /// <summary>
    /// Link to Download Game
    /// </summary>
    public static DownloadLinkModel DownloadLink;

    public static bool IsNewPlayer = false;

    public const float DelayBetweenEmojis = 3f;

    public static string HostName = "http://203.0.113.10/";

    /// <summary>
    /// Base address of the data server's JSON files (ends with '/').
    /// </summary>
    public static string DataServerAddress = "http://dataserver.example:85/";

    /// <summary>
    /// Url for Internet Connection Checker
    /// </summary>
    private static string GoogleUrl = "http://google.com";

    /// <summary>
    /// Default Url for Realtime Server
    /// </summary>
    private static string PomeloUrl = "203.0.113.20";

    /// <summary>
    /// Default Port for Realtime Server
    /// </summary>
    private static int PomeloPort = 3011;

    /// <summary>
    /// Default Support Link
    /// </summary>
    private static string DefaultSupportLink = "https://t.me/ExampleSupport";

    /// <summary>
    /// Default Game Channel Link
    /// </summary>
    private static string DefaultGameChannel = "https://t.me/ExampleGameChannel";

    #region Local Values

    /// <summary>
    /// Url for Internet Connection Checker
    /// </summary>
    private static string internetCheckerUrl = GoogleUrl;

    /// <summary>
    /// Number of Off Percent or Custom Text in Offer
    /// </summary>
    private static string offPriceNum = "00";

    /// <summary>
    /// Address of Realtime Server
    /// </summary>
    private static string rtServerAddress = PomeloUrl;

    /// <summary>
    /// Port of Realtime Server
    /// </summary>
    private static int rtServerPort = PomeloPort;

    /// <summary>
    /// Link of Support Page
    /// </summary>
    private static string supportLink = DefaultSupportLink;

    /// <summary>
    /// Link of Game Channel
    /// </summary>
    private static string gameChannel = DefaultGameChannel;

    #endregion

    /// <summary>
    /// The backing fields copy the private defaults in their initializers, and C# runs static
    /// initializers in textual order, so the defaults must stay declared above them or the fields
    /// would start as null or 0. A null or empty assignment here restores the default checker
    /// address, so the getter never hands back an empty value.
    /// </summary>
    static public string InternetCheckerUrl
    {
        get
        {
            return internetCheckerUrl;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                internetCheckerUrl = GoogleUrl;
            }
            else
            {
                internetCheckerUrl = value;
            }
        }
    }
    /// <summary>
    /// Null or empty resets to "00", the same value the field starts with; any other string,
    /// numeric or not, is stored as given.
    /// </summary>
    static public string OffPriceNum
    {
        get
        {
            return offPriceNum;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                offPriceNum = "00";
            }
            else
            {
                offPriceNum = value;
            }
        }
    }
    /// <summary>
    /// Plain auto-properties with no fallback; both start false until something sets them.
    /// </summary>
    static public bool ShowFreeCoin { get; set; }
    static public bool UseRealTime { get; set; }
    /// <summary>
    /// Same empty-input fallback as above; a non-empty host is stored as given, with no format
    /// check.
    /// </summary>
    static public string RtServerAddress
    {
        get
        {
            return rtServerAddress;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                rtServerAddress = PomeloUrl;
            }
            else
            {
                rtServerAddress = value;
            }
        }
    }
    /// <summary>
    /// Ports of zero or below revert to the default: setting -1 or 0 yields 3011, setting 4000
    /// yields 4000. Values above 65535 are stored as given.
    /// </summary>
    static public int RtServerPort
    {
        get
        {
            return rtServerPort;
        }
        set
        {
            if (value <= 0)
            {
                rtServerPort = PomeloPort;
            }
            else
            {
                rtServerPort = value;
            }
        }
    }
    /// <summary>
    /// Empty input restores the default support link; GameChannel below follows the same rule with
    /// its own default.
    /// </summary>
    static public string SupportLink
    {
        get
        {
            return supportLink;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                supportLink = DefaultSupportLink;
            }
            else
            {
                supportLink = value;
            }
        }
    }
    static public string GameChannel
    {
        get
        {
            return gameChannel;
        }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                gameChannel = DefaultGameChannel;
            }
            else
            {
                gameChannel = value;
            }
        }
    }
    /// <summary>
    /// Hands the admin id map to callBack, either before returning (cache, PlayerPrefs) or later
    /// (editor component, file request). Sources are tried in this order: cached map, Windows
    /// editor helper, saved PlayerPrefs value, then AdminSetting.txt in StreamingAssets.
    /// </summary>
    static public void GetAdminID(Action<Dictionary<string, string>> callBack)
    {
        // A non-empty cache short-circuits every source below, so a value saved to PlayerPrefs
        // after the first fill is not seen during this run.
        if (AdminID.Count > 0)
        {
            callBack(AdminID);
            return;
        }

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // The static callBack is assigned before AddComponent so the component finds the
            // handler when it runs; its result replaces AdminID. Camera.main must exist here,
            // since the component is attached to its GameObject.
            GetStreamingAdmin.callBack = (res) =>
            {
                AdminID = res;
                callBack(AdminID);
            };
            Camera.main.gameObject.AddComponent<GetStreamingAdmin>();
            Debug.LogError("GA #6");
            return;
        }

        // With a null default a missing key gives null or empty, and the IsNullOrEmpty check below
        // treats both as absent.
        var savedAdminId = PlayerPrefs.GetString("AdminID", null);

        if (!string.IsNullOrEmpty(savedAdminId))
        {
            // The saved value goes in under the fixed key "AdminID"; the file path below can add
            // whatever keys the file names.
            AdminID.Add("AdminID", savedAdminId);
            callBack(AdminID);
            return;
        }
        // The file is fetched through CHTTPRequest with a Uri built from the streaming assets
        // path, so its contents arrive in the handler, not on return.
        var filePath = System.IO.Path.Combine(Application.streamingAssetsPath, "AdminSetting.txt");
        CHTTPRequest req = new CHTTPRequest(new Uri(filePath),BestHTTP.HTTPMethods.Get,(request, response) =>
       {
           // Only Finished parses the body and returns; every other state breaks out of the switch
           // and reaches the empty-map callback after it.
           switch (request.State)
           {
               case BestHTTP.HTTPRequestStates.Initial:

                   break;
               case BestHTTP.HTTPRequestStates.Queued:
                   break;
               case BestHTTP.HTTPRequestStates.Processing:
                   break;
               case BestHTTP.HTTPRequestStates.Finished:
                   // Lines are split on Environment.NewLine, so the file's line endings must match
                   // the running platform; otherwise the text stays one line. Example on Windows:
                   // "AdminID = 42\r\nLevel=7" yields two pairs with trimmed keys and values.
                   var lines = response.DataAsText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                   foreach (var line in lines)
                   {
                       var pair = line.Split(new char[] { '=' });
                       // Lines without exactly one '=' are skipped, including blank lines and
                       // values that themselves contain '='.
                       if (pair.Length != 2)
                       {
                           continue;
                       }
                       // Dictionary.Add throws on a repeated key, so each key may appear only once
                       // in the file.
                       AdminID.Add(pair[0].Trim(), pair[1].Trim());
                   }
                   callBack(AdminID);
                   // Leaving the handler here keeps the failure callback below from also running
                   // after a successful parse.
                   return;
               case BestHTTP.HTTPRequestStates.Error:
               case BestHTTP.HTTPRequestStates.Aborted:
               case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
               case BestHTTP.HTTPRequestStates.TimedOut:
               default:
                   break;
           }
           // On failure the callback gets an empty "AdminID" that is not cached, so a later call
           // reads the file again.
           callBack(new Dictionary<string, string> { { "AdminID", string.Empty } });
       });
        // Send starts the request; GetAdminID returns before the handler has run.
        req.Send();
    }

    /// <summary>
    /// Writes one error line from the description plus optional context; a null gameObject prints
    /// "null", and parameters left out print their placeholder text.
    /// </summary>
    static public void LogErrorAAK(string Description, GameObject gameObject = null, string className = " className  is Not Set ", string methodName = " Method Name is Not Set ", string Line = " Line Not Set ")
    {
        Debug.LogError(Description + " Gameobjec Name is : " + (gameObject != null ? gameObject.name : "null") + " Class Name is : " + className + " Mehtod Name Is : " + methodName + " Line Is : " + Line);
    }


    /// <summary>
    /// Each address is GameData.txt followed by a query string; the tag parameter differs per
    /// entry, and most entries add encryption options.
    /// </summary>
    public static string PlayerSaveAddress = "GameData.txt?tag=playerId&encrypt=true&encryptiontype=obfuscate&password=YOUR_SAVE_PASSWORD";
    public static string PassSaveAddress = "GameData.txt?tag=password&encrypt=true&encryptiontype=obfuscate&password=YOUR_SAVE_PASSWORD";

    /// <summary>
    /// ClanSaveAddress carries only a tag, with no encryption options.
    /// </summary>
    public static string ClanSaveAddress = "GameData.txt?tag=clan";
    public static string LoginCounter = "GameData.txt?tag=LoginCounter&encrypt=true&encryptiontype=obfuscate&password=YOUR_SAVE_PASSWORD";
    public static string GoMapConfirm = "GameData.txt?tag=GoMapConfirm&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";
    public static string ChestID = "GameData.txt?tag=ChestID&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";
    public static string ChestLatitude = "GameData.txt?tag=ChestLatitude&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";
    public static string ChestLongitude = "GameData.txt?tag=ChestLongitude&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";
    public static string ExtermeQueue = "GameData.txt?tag=ExtermeQueue&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";
    public static string LocalNotif = "GameData.txt?tag=LocalNotif&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";
    public static string SuggestPopup = "GameData.txt?tag=SuggestPopup&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";
    public static string OffText = "GameData.txt?tag=OffText&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";
    public static string IntroCount = "GameData.txt?tag=IntroCount&encrypt=true&encryptiontype=obfuscate&password=YOUR_SECOND_SAVE_PASSWORD";

    /// <summary>
    /// Message names: the string value, not the field name, is what a sender and its listeners
    /// share, as with PlayerChanged in SubmitInvitationCode. Several values differ from their field
    /// names, for example CreateClan holds "CreatClan", so a value must be changed only together
    /// with every use of it.
    /// </summary>
    public static string DestroyMessage = "DestroyMessage";
    public static string InboxMessageClicked = "InboxMessageClicked";
    public static string PlayerProfileClanImageSet = "PlayerProfileClanImageSet";
    public static string ClanSetImageInSetting = "ClanSetImageInSetting";
    public static string OnePlayerClicked = "OnePlayerClicked";
    public static string CreateClan = "CreatClan";
    public static string ClanImageChangeInCreateClan = "CreateClanImageChange";
    public static string FlagSave = "SaveFalg";
    public static string PlayerChanged = "PlayerChanged";
    public static string SetClanImage = "SetClanImage";
    public static string ClnImgGlblMsg = "GlobalMessage";
    public static string ShowClan = "ShowClan";
    public static string Donate = "Donat";
    public static string ClanProfileClicked = "ClanProfileClicked";
    public static string ClanMemberCliced = "ClanMemberClicked";
    public static string ClanProfileImageSet = "ClanProfileImageSet";
    public static string ClanSetting = "ClanSetting";
    public static string CardRequestChoice = "CardRequestChoice";
    public static string CardReqPopupMessage = "CardReqPopupMessage";
    public static string CardPanelPopupMessage = "CardPanelPopupMessage";
    public static string DeckCardPanelPopupMessage = "DeckCardPanelPopupMessage";
    public static string WinChestLoad = "WinChestLoad";
    public static string FreeChestLoad = "FreeChestLoad";
    public static string CrownChestLoad = "CrownChestLoad";
    public static string ChangeDeckReceiver = "ChangeDeckR";
    public static string ChangeDeckSender = "ChangeDeckS";
    public static string StorModelDelete = "StroModelDelete";
    public static string PopUpInShop = "PopUpInShop";
    public static string ChangeDeckCardPanel = "ChangeDeckCardPanel";
    public static string ArenaMessage = "ArenaMessage";
    public static string CardUpgradeMessage = "CardUpgrade";
    public static string ArenaInfoChangeActive = "ArenaInfoChangeActive";
    public static string GameFinished = "GameFinished";


    /// <summary>
    /// These four keys are internal, so only code in the same assembly can read them.
    /// </summary>
    internal static string AnimReload = "AnimReload";
    internal static string FakeMessageDelete = "FakeMessageDelete";
    internal static string ReloadStoreCard = "ReloadStoreCard";
    internal static string ClamReload = "ClamReload";

    public static int CreateClanCoinReq = 500;
    /// <summary>
    /// Ends in "spr_", so it is a prefix rather than a full asset path; CardUpgradeImageAddress
    /// below points into the InGame folder instead.
    /// </summary>
    public static string CardImageAddress = "Sprites/Cards/spr_";
    public static string BasePrefAddress = "Prefabs/";

    /// <summary>
    /// Keys come in old, new and delta groups covering the same five stats.
    /// </summary>
    public static string oldCoin = "oldCoin";
    public static string oldExp = "oldExp";
    public static string oldGem = "oldGem";
    public static string oldTrophy = "oldTrophy";
    public static string oldCardCurrentProgress = "oldCardCurrentProgress";

    public static string newCoin = "newCoin";
    public static string newExp = "newExp";
    public static string newGem = "newGem";
    public static string newTrophy = "newTrophy";
    public static string newCardCurrentProgress = "newCardCurrentProgress";

    public static string deltaCoin = "deltaCoin";
    public static string deltaExp = "newExp";
    public static string deltaGem = "deltaGem";
    public static string deltaTrophy = "deltaTrophy";
    public static string deltaCardCurrentProgress = "deltaCardCurrentProgress";

    public static string WinChestNames = "WinChestName";
    public static string WinChestConditons = "WinChestCondition";
    public static string WinChestTimeRemainings = "WinChestTimeRemainings";
    public static string WinChestIds = "WinChestIdsArray";
    /// <summary>
    /// Some values contain spaces, such as "Win Chests Loaded"; keys match as exact strings, spaces
    /// and case included.
    /// </summary>
    public static string WinChestsLoaded = "Win Chests Loaded";

    public static string CardRequestObjectList = "CardsList";
    public static string CardReqLoadingCompleteEvent = "Loading Complete";
    public static string CardReqCount = "CardsCount";
    public static string SelectedCardForReq = "SelectedCard";

    public static string ChestCards = "CardList";
    public static string CardsStats = "CardStats";
    public static string ChestGold = "ChestGold";
    public static string ChestGem = "ChestGem";
    public static string OpenChest = "open chest";
    public static string StartChest = "Winchest Timer Started";
    public static string ChestTypeInChestOpening = "Chest";

    public static string ChestCardListSize = "CardListSize";

    public static string CrownChestTimeRemaining = "CrownChestTimeRemaining";
    public static string CrownChestIncreseCrownEvent = "IncreseCrown";
    public static string CountCrownAdd = "CountCrownAdd";
    public static string CurrentCrown = "currentCrown";

    public static string FreeChestTimeStart = "FreeChestTimeStart";
    public static string FreeChestOpenUpEvent = "FreeChest OpenUp";
    public static string FreeChestIdArray = "ChestIdArray";
    public static string FreeChestsLoaded = "Free Chests Loaded";
    public static string OffTime = "OffTime";
    public static string CardPanelOtherCardsObjects = "CardListGameObjectArray";
    public static string CardPanelOtherCardsIds = "CardListIDArray";
    public static string CardPanelDeckCardsIds = "CardPanelDeckCardsIds";
    public static string CardPanelOtherCardIdsByArena = "CardListIDByArenaArray";
    public static string CardPanelOtherCardIdsByRarity = "CardIDByRarityArray";
    public static string CardPanelOtherCardIdsByElixir = "CardListByElixirArray";
    public static string CardPanelDeckCardsObjects = "CardPanelDeckCardsObjects";
    public static string CardPanelArenaSort = "Arena Sort CardID";
    public static string CardPanelElixirSort = "Elixir Sort CardID";
    public static string CardPanelRaritySort = "Rarity Sort CardID";
    public static string CardPanelCardLoaded = "CardPanelCardLoaded";
    public static string CardPanelCardsCount = "CardsCount";
    public static string CardPanelDeckCardsCount = "DeckCardsCount";
    public static string CardPanelOtherCardsCount = "OtherCardsCount";
    public static string CardPanelOtherCardsObjectHaji = "OtherCardsObjectHaji";
    public static string ChestOpeningChestName = "ChestNumber";
    public static string AllMarketItemId = "MarketItems";

    public static string PopUpId = "CardId";


    internal static string CardUpgradeImageAddress = "Sprites/Cards/InGame/spr_";

    internal static string ChestNumber = "ChestNumber";
    #region Push Adress

    /// <summary>
    /// Prefab paths carry no file extension; the four PopUp entries are the bare folder
    /// "Prefabs/Cards/" ending in '/', and need a name appended to reach an asset.
    /// </summary>
    public static string PrefAddressCardPanelCardItem = "Prefabs/MainMenu/CardsTab/pref_card_list_item";
    public static string PrefAddressCardPanelDeckCardItem = "Prefabs/MainMenu/CardsTab/pref_card_deck_item";
    public static string PrefAddressCardRequestItem = "Prefabs/MainMenu/ClanTab/pref_card_req_item";
    public static string PrefAddressJoinRequestMessage = "Prefabs/MainMenu/ClanTab/JoinRequestDialog";
    public static string PrefAddressChatMessage = "Prefabs/MainMenu/ClanTab/pref_in_out_kick_messag";
    public static string PrefAddressMyChatMessage = "Prefabs/MainMenu/ClanTab/pref_clan_my_chat_massege";
    public static string PrefAddressAnotherChatMessage = "Prefabs/MainMenu/ClanTab/pref_clan_another_chat_message";
    public static string PrefAddressDonateMessage = "Prefabs/MainMenu/ClanTab/pref_donate_message";
    public static string PrefAddressCalnMember = "Prefabs/MainMenu/ClanTab/pref-caln-member-item";
    public static string PrefAddressCardChest = "Prefabs/MainMenu/Items/pref_card_chest";
    public static string PrefAddressCardStats = "Prefabs/MainMenu/Items/pref_card_stats";
    public static string PrefAddressGemGoldChest = "Prefabs/MainMenu/Items/pref_gem_gold_chest";
    public static string PrefAddressGemStats = "Prefabs/MainMenu/Items/pref_gem_stats";
    public static string PrefAddressGoldStats = "Prefabs/MainMenu/Items/pref_gold_stats";
    public static string PrefAddressClanSearchItem = "Prefabs/MainMenu/ClanTab/pref-clan-item-search";
    public static string PrefAddressClanImage = "Prefabs/MainMenu/ClanTab/pref_clan_image";
    public static string PrefAddressStorePackage = "Prefabs/MainMenu/StoreTab/pref_store_package";
    public static string PrefAddressStoreCard = "Prefabs/MainMenu/StoreTab/pref_store_card";
    public static string PrefAddressStoreChest = "Prefabs/MainMenu/StoreTab/pref_store_chest";
    public static string PrefAddressStoreCoin = "Prefabs/MainMenu/StoreTab/pref_store_coin";
    public static string PrefAddressStoreGem = "Prefabs/MainMenu/StoreTab/pref_store_gem";
    public static string PrefAddressOff = "Prefabs/MainMenu/StoreTab/pref_off_badge";
    public static string PrefAddressPopUpCards = "Prefabs/Cards/";
    public static string PrefAddressPopUpChest = "Prefabs/Cards/";
    public static string PrefAddressPopUpGem = "Prefabs/Cards/";
    public static string PrefAddressPopUpGold = "Prefabs/Cards/";

    #endregion

    /// <summary>
    /// Entries ending in "spr_" are prefixes; the rest name one asset path in full.
    /// </summary>
    public static string SprAddressCardImage = "Sprites/Cards/spr_";
    public static string SprAddressCardImageDonate = "Sprites/Cards/InGame/spr_";
    public static string SprAddressDisableCardImage = "Sprites/Cards/Disabled/spr_";
    public static string SprAddressChestImage = "Sprites/ChestCards/spr_chests";
    public static string SprAddressCoinImage = "Sprites/CoinCards/spr_coins_gems";
    public static string SprAddressGemImage = "Sprites/GemCards/spr_";
    public static string SprAddressPackageImage = "Sprites/PackageCards/spr_";
    public static string SprAddressCostImage = "Sprites/Menu/spr_hud";
    public static string SprAddressArenaImage = "Sprites/Arena/ArenaPreview";

    /// <summary>
    /// Sum of the arithmetic series unitPrice, 2*unitPrice, ..., count*unitPrice, equal to
    /// unitPrice*count*(count+1)/2. Example: count 3, unitPrice 10 gives half 1.5 * (20 + 20) = 60
    /// = 10 + 20 + 30. The product is taken in float and truncated by the cast; count 0 gives 0.
    /// </summary>
    public static int PriceFormola(int count, int unitPrice)
    {
        var half = count / 2.0f;
        return (int)(half * (2 * unitPrice + (count - 1) * unitPrice));
    }

    /// <summary>
    /// Price of count more units when from are already counted: the series total up to from + count
    /// minus the total up to from. Example: count 2, from 3, unitPrice 10 gives 150 - 60 = 90 = 40
    /// + 50.
    /// </summary>
    public static int PriceFormola(int count, int unitPrice, int from)
    {
        var fullCount = PriceFormola(from + count, unitPrice);
        var fromCount = PriceFormola(from, unitPrice);
        return fullCount - fromCount;
    }

    /// <summary>
    /// The rule of TextLengthCutter: the text is cut into Length-character lines joined by "\r\n";
    /// text no longer than length is returned unchanged.
    /// </summary>
    public static string TextCutter(string text, int length)
    {
        // rest drops by length before each pass, and the loop runs while some text remains,
        // ceil(text.Length / length) times. Example: 10 characters with length 4 gives rest 6, 2,
        // -2, so chunks of 4, 4 and 2 characters.
        int rest = text.Length;
        string result = string.Empty;
        int oldLength = 0;
        while ((rest = rest - length) > -length)
        {
            // Clamp shortens the final chunk to the characters left, and "\r\n" is added only
            // while rest > 0, so the result has no trailing break.
            result += text.Substring(oldLength, Mathf.Clamp(length, 0, text.Length - oldLength)) + ((rest > 0) ? "\r\n" : string.Empty);
            oldLength += length;
        }
        // Empty text never enters the loop and is returned as is; for non-empty text, length must
        // be positive or rest never reaches -length and the loop does not end.
        return oldLength == 0 ? text : result;
    }

    /// <summary>
    /// Checks min before max, so when min exceeds max an input below min returns min and every
    /// other input returns max.
    /// </summary>
    static int Clampe(int number, int min, int max)
    {
        if (number < min)
        {
            return min;
        }
        if (number > max)
        {
            return max;
        }
        return number;
    }
}
