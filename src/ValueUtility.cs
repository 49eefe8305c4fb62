/*
 * Holds the client's player, config and server clock in a singleton that persists across scenes,
 * and rebuilds each owned card from the config. StartValueUtility requests opponent data, then the
 * config and player, either by the saved player id or, for a new player, by admin id and device
 * id. Its callback stores the config first, then the player, rebuilds the cards through GetCard,
 * sets Loaded and fires CompleteLoaded. After loading, a one-second loop advances the server time
 * that TimeNow returns. GetPlayer and UpdatePlayer replace the player only when the ids match,
 * then broadcast PlayerChanged and SetClanImage messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using CielaSpike;
using CodeControl;
using Newtonsoft.Json;
using UnityEngine;


public class ValueUtility : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the first instance; any later instance destroys its own object, so
    /// Instance keeps pointing at the first one.
    /// </summary>
    private static ValueUtility _instance = null;

    public readonly bool _newPlayer;
    /// <summary>
    /// Guards analytics initialization so it runs at most once per instance, across both load paths
    /// and repeated StartValueUtility calls.
    /// </summary>
    private bool isAnalyticsCalled = false;

    public GameObject AnalyticsInit;

    public static ValueUtility Instance
    {
        get { return _instance; }
    }

    public List<PriceViewModel> ShopPrices { get; set; }

    /// <summary>
    /// Returns the price of the first entry that matches both item id and sale type, or 0 when none
    /// matches. ShopPrices is replaced with an empty list on each StartValueUtility call, so
    /// entries must be added after that.
    /// </summary>
    public int GetShopPrice(int itemId, OnSaleType type)
    {
        PriceViewModel offPrice =
            ShopPrices.FirstOrDefault(t => t.Type == type && t.ItemId == itemId);
        if (offPrice != null) return offPrice.Price;
        return 0;
    }

    public List<PlayerModel> MyScore
    {
        get
        {
            return myScore;
        }
        set
        {
            myScore = value;
        }
    }

    /// <summary>
    /// Always reads false and ignores assignment, so code that branches on it takes the online
    /// path.
    /// </summary>
    public bool GetOffline { get { return false; } set { } }

    public List<CardModel> BattleCards()
    {
        // Builds a new list of the player's cards flagged IsBattelCard; the card objects are the
        // player's own.
        return player.CardsFound.Where(t => t.IsBattelCard).ToList();
    }

    private bool _isGetTime = false;
    bool isTimerStarted;

    private List<PlayerModel> topPlayers;
    private List<ClanModel> topClans;
    private List<PlayerModel> myScore;

    public List<PlayerModel> TopPlayers { get { return topPlayers; } set { topPlayers = value; } }
    public List<ClanModel> TopClans { get { return topClans; } set { topClans = value; } }

    /// <summary>
    /// Invoked after Loaded is set to true in each load path, and only when a handler is attached.
    /// </summary>
    public Action CompleteLoaded;

    private Dictionary<string, string> persianNames;

    private float delta;
    /// <summary>
    /// Server clock: set from the config's tick count on load and moved forward one second per
    /// timer tick.
    /// </summary>
    private DateTime ServerTime;

    /// <summary>
    /// Loaded once from the Resources text asset of that name, parsed as a JSON object of strings
    /// and cached; later reads return the cached dictionary.
    /// </summary>
    public Dictionary<string, string> PersianNames
    {
        get
        {
            if (persianNames == null)
            {
                var filePath = "persianNames";
                TextAsset txt = Resources.Load<TextAsset>(filePath);
                var content = txt.text;
                persianNames = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
            }
            return persianNames;
        }
    }


    /// <summary>
    /// Increments the stored login count only when the key already exists; a missing key is not
    /// created here.
    /// </summary>
    private void LoginCounter()
    {
        if (ES2.Exists(StaticValue.LoginCounter, new ES2Settings(ES2Settings.SaveLocation.File)))
        {
            var loginCount = ES2.Load<int>(StaticValue.LoginCounter, new ES2Settings(ES2Settings.SaveLocation.File));
            loginCount++;
            ES2.Save(loginCount, StaticValue.LoginCounter, new ES2Settings(ES2Settings.SaveLocation.File));
        }
    }

    /// <summary>
    /// Adds one second to ServerTime, then waits one second, with no end. For example, a server
    /// time T received at load reads as T plus 5 seconds after five ticks.
    /// </summary>
    IEnumerator StartTimerAsync()
    {
        while (true)
        {
            ServerTime = ServerTime.AddSeconds(1);
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// The flag stops a second load from starting a second loop, which would advance ServerTime two
    /// seconds per real second.
    /// </summary>
    private IEnumerator StartTimer()
    {
        if (isTimerStarted == false)
        {
            isTimerStarted = true;
            yield return this.StartCoroutineAsync(StartTimerAsync());
        }
    }


    public bool Loaded { get; private set; }

    private void Awake()
    {
        // A duplicate destroys its whole GameObject; the kept instance survives scene loads.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(this);
            _instance = this;
        }
    }

    public void StartValueUtility()
    {


        // Each of the three opponent requests is sent only when the matching PomeloScript
        // collection is null or empty; a null reply leaves that collection unchanged.
        if (PomeloScript.Instance.OppDictionary == null || PomeloScript.Instance.OppDictionary.Count <= 0)
        {
            PlayerService.GetExtermeOpp(opp =>
            {
                if (opp == null) return;
                PomeloScript.Instance.OppDictionary = opp;
            });
        }

        if (PomeloScript.Instance.AttackCharacters == null || PomeloScript.Instance.AttackCharacters.Count <= 0)
        {
            PlayerService.GetAttackOpp(atkOpp =>
            {
                if (atkOpp == null) return;
                PomeloScript.Instance.AttackCharacters = atkOpp;
            });
        }

        if (PomeloScript.Instance.WinPercentage == null || PomeloScript.Instance.WinPercentage.Count <= 0)
        {
            PlayerService.GetExtrasJson(extraJson =>
            {
                if (extraJson == null) return;
                // Both values come from the same extras reply, so CharactersCount is refreshed
                // only when WinPercentage was empty.
                PomeloScript.Instance.WinPercentage = extraJson.WinPercentage;
                PomeloScript.Instance.CharactersCount = extraJson.CharactersCount;
            });
        }

        // Reset before loading so old prices and an old Loaded value are not seen while the reload
        // is pending.
        ShopPrices = new List<PriceViewModel>();
        Loaded = false;
        try
        {
            if (GetOffline)
            {
                _playerGet = true;
                player = OfflineData.Player;
                var txt = Resources.Load<TextAsset>("config");
                var ConfigWrapper = JsonConvert.DeserializeObject<ConfigViewModel>(txt.text);
                // The config is assigned before the cards are rebuilt, because GetCard reads card
                // data and upgrade rows from it; server time here is the device clock.
                config = ConfigWrapper.Config;
                config.ServerTime = DateTime.Now.Ticks;
                ServerTime = new DateTime(Config.ServerTime);
                player.CardsFound =
                    player.CardsFound.Select(t => GetCard(t.CardName, t.Level, t))
                        .ToList();
                Loaded = true;
                if (CompleteLoaded != null) CompleteLoaded();
            }
            else
            {
                player = new PlayerModel();

                // A saved player id on file marks a returning player; without one, the new-player
                // path below asks for a fresh account.
                if (ES2.Exists(StaticValue.PlayerSaveAddress, new ES2Settings(ES2Settings.SaveLocation.File)) && !_newPlayer)
                {
                    player.PlayerId = ES2.Load<int>(StaticValue.PlayerSaveAddress, new ES2Settings(ES2Settings.SaveLocation.File));


                    PlayerService.GetConfig(player.PlayerId, conf =>
                    {
                        // The config is stored before the id check, so it is updated even when the
                        // reply carries another player and the current player is kept.
                        config = conf.Config;
                        // If the reply's player id differs from the saved one, nothing else
                        // happens: Loaded stays false and CompleteLoaded is not fired.
                        if (conf.Player.PlayerId == player.PlayerId)
                        {
                            ServerTime = new DateTime(conf.Config.ServerTime);
                            player = conf.Player;
                            // An arena level of zero or below schedules the local reminder
                            // notification; any higher level cancels it.
                            if (player.ArenaLevel <= 0)
                            {
                                OblanixLocalNotif.SendCompleteTraining("مراحل تمرینی را تکمیل کن تا وارد رقابت آنلاین شوی",
                                    "نبرد اساطیر");
                            }
                            else
                            {
                                OblanixLocalNotif.CancelCompleteTraining();
                            }
                            PomeloScript.Instance.HostPlayerID = player.PlayerId;
                            ES2.Save(player.PlayerId, StaticValue.PlayerSaveAddress, new ES2Settings(ES2Settings.SaveLocation.File));
                            player.LastWins = conf.LastWins;
                            // Rebuilds every card from the config stored above. Each CardsFound
                            // entry passes itself as ownCard, so its id, usage, progress and
                            // battle flag survive. IsOwner is set because the player, and so the
                            // list being rebuilt, was assigned first.
                            player.CardsFound =
                                player.CardsFound.Select(t => GetCard(t.CardName, t.Level, t))
                                    .ToList();

                            // The upgrade flag is true when any card is above level 1.
                            StaticValue.IsUpgrade = player.CardsFound.Any(t => t.Level > 1);
                            CodeControl.Message.Send(StaticValue.SetClanImage, new FlagMessage()
                            {
                                ClanImage = player.ClanImage ?? new ClanImageModel()
                            });
                            // Loaded is set before CompleteLoaded so handlers already see the
                            // loaded state.
                            Loaded = true;
                            _isGetTime = true;


                            // Starts the server clock loop; the StartTimer flag keeps repeated
                            // loads from starting more loops.
                            StartCoroutine(StartTimer());

                            if (CompleteLoaded != null)
                            {
                                CompleteLoaded();
                                // Analytics starts only inside the handler check, so it waits for
                                // a load that has a CompleteLoaded handler attached.
                                if (isAnalyticsCalled == false)
                                {
                                    isAnalyticsCalled = true;
                                    InitializeAnalyticsBehavior.Instance.DoInitializeFirebase();
                                }
                                    
                            }
                        }
                    }, 10, string.Empty, string.Empty);
                }
                else
                {
                    // New-player path: the flag is set, then the admin id and the device
                    // identifier are sent with player id 0.
                    StaticValue.IsNewPlayer = true;
                    StaticValue.GetAdminID((dict) =>
                    {
                        string id = null;
                        // TryGetValue leaves id null when the key is absent, so null is sent in
                        // that case.
                        dict.TryGetValue("AdminID", out id);

                        string deviceId = SystemInfo.deviceUniqueIdentifier;

                        PlayerService.GetConfig(0, conf =>
                        {
                            config = conf.Config;
                            ServerTime = new DateTime(conf.Config.ServerTime);
                            // There is no id check on this path: the reply's player is taken as
                            // the new account, and its id and pass are saved to file for later
                            // sessions.
                            player = conf.Player;
                            PomeloScript.Instance.HostPlayerID = player.PlayerId;
                            ES2.Save(player.PlayerId, StaticValue.PlayerSaveAddress, new ES2Settings(ES2Settings.SaveLocation.File));
                            ES2.Save(conf.Pass, StaticValue.PassSaveAddress,
                                new ES2Settings(ES2Settings.SaveLocation.File));
                            player.CardsFound =
                                player.CardsFound.Select(t => GetCard(t.CardName, t.Level, t))
                                    .ToList();
                            CodeControl.Message.Send(StaticValue.SetClanImage, new FlagMessage()
                            {
                                ClanImage = player.ClanImage ?? new ClanImageModel()
                            });
                            Loaded = true;
                            _isGetTime = true;


                            StartCoroutine(StartTimer());

                            if (CompleteLoaded != null)
                            {
                                CompleteLoaded();
                                if (isAnalyticsCalled == false)
                                {
                                    isAnalyticsCalled = true;
                                    InitializeAnalyticsBehavior.Instance.DoInitializeFirebase();
                                }

                            }
                        }, 10, id, deviceId);
                    });
                }
            }
        }
        catch (Exception e)
        {
            // Only exceptions thrown while this method itself runs are caught here; Loaded is
            // reset to false.
            Debug.LogError(e.Message + e.StackTrace);
            Loaded = false;
        }
    }

    public void ClanUpate(ClanModel model)
    {
        // Leaving a clan clears the image, id and name and sets the post to NoClan.
        if (model == null)
        {
            GetPlayer.ClanImage = null;
            GetPlayer.Post = PostInClan.NoClan;
            GetPlayer.ClanId = 0;
            GetPlayer.ClanName = null;
        }
        else
        {
            // The post is left unchanged when a clan is set, and this method sends no
            // PlayerChanged or SetClanImage message.
            GetPlayer.ClanImage = model.ClanImage;
            GetPlayer.ClanId = model.ClanId;
            GetPlayer.ClanName = model.Title;
        }
    }

    public string PersianCardName(string name)
    {
        try
        {
            // First throws when no key matches, and the catch returns the fallback text; a null
            // name also ends there, since no key equals null.
            var persian =
                PersianNames.First(
                    t => t.Key == name);
            return persian.Value;
        }
        catch (Exception)
        {
            return "نامی پیدا نشد";
        }
    }

    public int BattleId { get; set; }

    public DateTime TimeNow
    {
        // Advances one second per timer tick after load; before load it holds the default
        // DateTime.
        get { return ServerTime; }
    }

    public void Reload(Action<string> callback)
    {
        try
        {
            // Loaded stays false until the reply arrives. The callback gets null on success, or
            // the error text when the request throws here. The reply replaces the player with no
            // id check and no message.
            Loaded = false;
            PlayerService.GetPlayer(player.PlayerId, model =>
            {
                player = model;
                player.CardsFound =
                player.CardsFound.Select(t => GetCard(t.CardName, t.Level, t))
                    .ToList();
                Loaded = true;
                callback(null);
            });
        }
        catch (Exception e)
        {
            Debug.LogError("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
            callback("Error Message Is : " + e.Message + " In " + gameObject.name + " Stack Is : " + e.StackTrace);
        }
    }

    public void UpdatePlayer()
    {
        // Reloads the player after a change made on the server (a chest opened) and sends
        // PlayerChanged through the GetPlayer setter; what only the client holds is carried over.
        PlayerService.GetPlayer(player.PlayerId, res =>
        {
            // A null reply or another player's data is dropped, so the current player is kept.
            if (res == null || res.PlayerId != player.PlayerId)
            {
                return;
            }
            // Shop and achievements that are missing from the reply keep their local values.
            if (res.Shop == null)
            {
                res.Shop = player.Shop;
            }
            if (res.Achievements == null)
            {
                res.Achievements = player.Achievements;
            }
            if (res.CardsFound != null)
            {
                res.CardsFound = res.CardsFound.Select(t => GetCard(t.CardName, t.Level, t)).ToList();
            }
            // The setter checks the id again, then sends SetClanImage before PlayerChanged.
            GetPlayer = res;
        });
    }

    /// <summary>
    /// The player is replaced only when the saved player id and the argument's are the same
    /// positive id.
    /// </summary>
    public void UpdatePlayer(PlayerModel playerArg)
    {
        PlayerModel savedPlayer = new PlayerModel();
        // With no saved id file, the argument is ignored.
        if (ES2.Exists(StaticValue.PlayerSaveAddress, new ES2Settings(ES2Settings.SaveLocation.File)))
        {
            savedPlayer.PlayerId = ES2.Load<int>(StaticValue.PlayerSaveAddress, new ES2Settings(ES2Settings.SaveLocation.File));
            // For example, saved id 42 and argument id 42 replace the player; an argument id of 0
            // or 43 leaves the player unchanged.
            if (savedPlayer.PlayerId > 0 && playerArg.PlayerId > 0 && playerArg.PlayerId == savedPlayer.PlayerId)
            {
                ES2.Save(playerArg.PlayerId, StaticValue.PlayerSaveAddress, new ES2Settings(ES2Settings.SaveLocation.File));

                print("Update" + playerArg.PlayerId);
                player = playerArg;
                // PlayerChanged is sent before SetClanImage here, the reverse of the GetPlayer
                // setter; the argument's cards are used as given, not rebuilt through GetCard.
                Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage { Player = player });
                Message.Send(StaticValue.SetClanImage, new FlagMessage()
                {
                    ClanImage = player.ClanImage ?? new ClanImageModel()
                });
            }
        }

    }

    public PlayerModel GetPlayer
    {
        get
        {
            return player;
        }
        set
        {
            // A null value or a different player id is ignored silently, and no message is sent.
            if (value != null && value.PlayerId == player.PlayerId)
            {
                player = value;
                Message.Send(StaticValue.SetClanImage, new FlagMessage()
                {
                    ClanImage = player.ClanImage ?? new ClanImageModel()
                });
                Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage { Player = player });
            }
        }
    }

    public ConfigModel Config { get { return config; } }
    private bool _isGet;
    private bool _playerGet;
    /// <summary>
    /// Starts as an empty PlayerModel, so the id checks in GetPlayer and UpdatePlayer read a
    /// default id instead of failing on null before loading.
    /// </summary>
    private PlayerModel player = new PlayerModel();
    private ConfigModel config = new ConfigModel();

    public CardModel GetCard(CardName name, int level = 1, CardModel ownCard = null)
    {


        // Level 0 is treated as level 1.
        if (level == 0)
        {
            level = 1;
        }

        // The name and level pair must exist in AllCards, since the match is cloned without a null
        // check; cloning leaves the config's own card unchanged.
        var card = config.CardsConfig.AllCards.FirstOrDefault(t => t.CardName == name && t.Level == level).Clone();

        // Upgrade progress comes from the next level's row for the card's rarity, so a level-3
        // card reads the level-4 row. When no such row exists, UpgradeMaxProgress keeps the cloned
        // value.
        CardUpgradeConfigsModel cardConfig =
            Config.CardsUpgrade.FirstOrDefault(t => t.Rarity == card.Rarity && t.Level == level + 1);
        if (cardConfig != null)
        {
            card.UpgradeMaxProgress = cardConfig.MaxProgress;
        }

        if (ownCard != null)
        {

            // IsOwner is set only when ownCard's id is already in the current player's cards,
            // which is why the load paths assign the player before rebuilding.
            if (player.CardsFound.Any(t => t.CardId == ownCard.CardId))
            {
                card.IsOwner = true;
            }

            // Per-player state is copied from the owned card onto the fresh config card.
            card.Usage = ownCard.Usage;
            card.UpgradeCurrentProgress = ownCard.UpgradeCurrentProgress;
            card.CardId = ownCard.CardId;
            card.IsBattelCard = ownCard.IsBattelCard;
        }
        return card;
    }

    public void StartChestOpening(GameObject chestOpening, ChestType type)
    {
        // Activates the opening object, moves it last among its siblings so it draws over them,
        // and sets the FSM's chest enum to the given type.
        PlayMakerFSM chestOpeningFSM = chestOpening.GetComponent<PlayMakerFSM>();
        chestOpening.SetActive(true);
        chestOpening.transform.SetAsLastSibling();
        chestOpeningFSM.FsmVariables.GetFsmEnum(StaticValue.ChestNumber).Value = type;
    }

    public TimeSpan DeltaTime = new TimeSpan(0, 0, 0, 0, 0);

    public bool OpenChest(GameObject chestOpening, ChestModel res)
    {
        try
        {
            if (res != null)
            {
                // Coins and gems are added locally before the animation shows.
                player.Coins += res.Coins;
                player.Gems += res.Gem;

                PlayMakerFSM chestOpeningFSM = chestOpening.GetComponent<PlayMakerFSM>();
                chestOpening.SetActive(true);
                chestOpening.transform.SetAsLastSibling();
                chestOpening.GetComponent<ChestOpeningController>().SetData(res, null);
                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            // Any exception returns false; coins and gems added before the failure stay added.
            return false;
        }
    }

    public bool OpenPackage(GameObject packageOpening, ClientPackageModel res)
    {
        try
        {
            if (res != null)
            {
                PlayMakerFSM chestOpeningFSM = packageOpening.GetComponent<PlayMakerFSM>();
                packageOpening.SetActive(true);
                packageOpening.transform.SetAsLastSibling();
                // Passes the package as the second argument and null for the chest, the reverse of
                // OpenChest.
                packageOpening.GetComponent<ChestOpeningController>().SetData(null, res);
                return true;
            }
            return false;
        }
        catch (Exception e)
        {
            return false;
        }
    }

    public void OpenPackageInClient(ClientPackageModel res, List<CardModel> cardModels)
    {
        // Adds the package currency, replaces the cards with the given list and rebuilds each one
        // from config before the change is announced.
        player.Coins += res.Package.Coins;
        player.Gems += res.Package.Gems;
        player.CardsFound = cardModels;
        player.CardsFound =
                player.CardsFound.Select(t => GetCard(t.CardName, t.Level, t))
                    .ToList();
        Message.Send(StaticValue.PlayerChanged, new PlayerChangeMessage { Player = Instance.GetPlayer });
    }

    public void OpenChestInClient(List<CardModel> cardModels)
    {
        // Same card rebuild as OpenPackageInClient, but with no currency and no PlayerChanged
        // message.
        player.CardsFound = cardModels;
        player.CardsFound =
                player.CardsFound.Select(t => GetCard(t.CardName, t.Level, t))
                    .ToList();
    }

    public void GetPlayerCall(Action<PlayerModel> callBack)
    {
        // The callback runs only when GetOffline is true; the first such call loads the offline
        // player, and later calls return the player already held.
        if (GetOffline)
        {
            if (!_playerGet)
            {
                _playerGet = true;
                player = OfflineData.Player;
                callBack(player);
            }
            else
            {
                callBack(player);
            }
        }
    }

    public TowerModel GetTowerByLevel(int level)
    {
        // Copies the level's king tower fields into a new TowerModel, so callers can change it
        // without touching the config; the level must exist in ExprienceConfigs.
        TowerModel tower=new TowerModel();
        ExperienceModel levelConfig = config.ExprienceConfigs.FirstOrDefault(t => t.Level == level);

        tower.TowerId = levelConfig.KingeTower.TowerId;
        tower.HitSpeed = levelConfig.KingeTower.HitSpeed;
        tower.RangeTile = levelConfig.KingeTower.RangeTile;
        tower.Damage = levelConfig.KingeTower.Damage;
        tower.Target = levelConfig.KingeTower.Target;
        tower.Hitpoint = levelConfig.KingeTower.Hitpoint;
        tower.Position = levelConfig.KingeTower.Position;
        tower.Type = levelConfig.KingeTower.Type;
        tower.Pos1 = levelConfig.KingeTower.Pos1;
        tower.Pos2 = levelConfig.KingeTower.Pos2;
        tower.Pos3 = levelConfig.KingeTower.Pos3;

        return tower;
    }

    public List<DarkElixirModel> GetDarkElixirByLevel(int level)
    {
        ExperienceModel levelConfig = config.ExprienceConfigs.FirstOrDefault(t => t.Level == level);
        // Returns the config's own list, so changes made to it change the config; the level must
        // exist in ExprienceConfigs.
        return levelConfig.DarkElixirs;
    }
}
