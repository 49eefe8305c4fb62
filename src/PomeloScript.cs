using UnityEngine;
using System.Collections;
using Pomelo.DotNetClient;
using SimpleJson;
using System.Collections.Generic;
using System;
using CielaSpike;
using Newtonsoft.Json;
using System.Linq;

/// <summary>
/// Keeps one match client alive across scenes, relays moves between host and guest over Pomelo, and
/// falls back to an AI opponent when no live opponent is in play.
/// </summary>
public class PomeloScript : MonoBehaviour
{
    public static LoadScene load = null;

    public bool IsAIActive = true;
    public string ArenaName = string.Empty;
    public bool debug = true;
    public int EnemyLevel = 1;
    public string EnemyUsername = string.Empty;
    public string EnemyClanName = string.Empty;
    public List<CardModel> EnemyDeck = new List<CardModel>();
    public bool IsBattleStarted;
    public bool ShowChestAnimation;

    public DateTime BattleStartTime;
    public int HostPlayerID;
    public int GuestPlayerID;
    public Pomelo.DotNetClient.PomeloClient pclient;
    public List<ActionModel> actions = new List<ActionModel>();
    public EnemyController enemy;
    public NetWorkState netState;
    public bool ValueUtilityFirstLoad;
    public int GiftCoinCount;

    public int EnemyTrophy;
    public Dictionary<int, List<int>> OppDictionary = new Dictionary<int, List<int>>();
    public List<Attack> AttackCharacters = new List<Attack>();
    public Dictionary<int, int> WinPercentage = new Dictionary<int, int>();
    public string TipText = string.Empty;
    public AsyncOperation Loading;
    public bool IsArenaScene;
    public int CharactersCount;
    public bool isExtremeActive;
    public bool isCheating;
    public float GameTimer;

    private bool startSearch;
    private bool reconnect;
    private bool loadArena;
    private bool enableLevelController;
    private Queue<bool> extermeQueue = new Queue<bool>();
    private List<int> numsList = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

    private GUIStyle _style;
    private Rect _position;
    private Texture2D texture;

    private static PomeloScript _instance;
    public static PomeloScript Instance { get { return _instance; } }

    /// <summary>
    /// Serialized as a JSON array of "Name(Level)" strings, so an empty deck gives "[]".
    /// </summary>
    public string EnemyCards
    {
        get
        {
            List<string> arrCards = new List<string>();
            foreach (var item in EnemyDeck)
            {
                arrCards.Add(string.Format("{0}({1})", item.CardName, item.Level));
            }
            return JsonConvert.SerializeObject(arrCards);
        }
    }

    public string PlayerCards
    {
        get
        {
            List<string> arrCards = new List<string>();
            foreach (var item in ValueUtility.Instance.BattleCards())
            {
                arrCards.Add(string.Format("{0}({1})", item.CardName, item.Level));
            }
            return JsonConvert.SerializeObject(arrCards);
        }
    }

    void Awake()
    {
        // A duplicate created when a scene reloads destroys its whole GameObject, so the first
        // instance and its connection survive.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            // DontDestroyOnLoad is passed the component here, so the object it is attached to
            // persists across scene loads.
            DontDestroyOnLoad(this);
            _instance = this;
        }

    }

    private bool firstPause = true;
    void OnApplicationFocus(bool hasFocus)
    {
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // The first pause event is skipped, so only later pauses send the player out of the
            // arena.
            if (firstPause)
            {
                firstPause = false;
                return;
            }
            // Backgrounding during a match leaves the arena by loading the menu loading scene.
            if (IsArenaScene)
            {
                ArenaName = "scn_main";
                LoadScene();
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        // The socket callbacks must keep firing while the app is not in focus.
        Application.runInBackground = true;
        Input.multiTouchEnabled = false;
        FillExtremeQueue();
        pclient = new Pomelo.DotNetClient.PomeloClient();
        pclient.NetWorkStateChangedEvent += new Action<NetWorkState>((state) =>
        {
            netState = state;
            // Any state other than connected or connecting counts as a drop; during a battle it
            // starts a reconnect that asks for resumeMatch instead of findMatch.
            if (state != NetWorkState.CONNECTED && state != NetWorkState.CONNECTING)
            {
                if (IsBattleStarted)
                {
                    // retry, started by Update on the main thread
                    resumeConnection = true;
                    reconnect = true;
                }
                Debug.LogError(string.Format("Pomelo State: {0}", state));
            }
            else
            {
                Debug.LogWarning(string.Format("Pomelo State: {0}", state));
            }

        });
    }

    /// <summary>
    /// Builds a queue of ten flags, one per AI battle; true means an extreme opponent is fetched. A
    /// saved queue is reused first so its order persists across sessions.
    /// </summary>
    void FillExtremeQueue()
    {
        if (ES2.Exists(StaticValue.ExtermeQueue))
            extermeQueue = ES2.LoadQueue<bool>(StaticValue.ExtermeQueue);

        if (extermeQueue.Count == 0)
        {
            int winPercent = 0;
            // Without win percentages loaded, nothing is enqueued, and the queue stays empty.
            if (WinPercentage.Count > 0)
            {
                // A missing or non-positive percentage for the arena falls back to 51.
                if (!WinPercentage.TryGetValue(ValueUtility.Instance.GetPlayer.ArenaLevel, out winPercent) || winPercent <= 0)
                    winPercent = 51;

                int normalCount = CheckForExtreme(winPercent, ValueUtility.Instance.GetPlayer.LastWins);
                // Picks normalCount distinct slots from 0 to 9 in random order; those slots
                // become false. With winPercent 51 and 3 wins, the count is round(10.2 - 3) = 7, so 7
                // false and 3 true.
                List<int> normalSlots = numsList.OrderBy(x => Guid.NewGuid()).Take(normalCount).ToList();
                for (int i = 0; i < 10; i++)
                {
                    extermeQueue.Enqueue(!normalSlots.Contains(i));
                }
                // Saved right away so a restart resumes the same sequence.
                ES2.Save(extermeQueue, StaticValue.ExtermeQueue);
            }
        }
    }

    public void SetArenaName(string ArenaName)
    {
        this.ArenaName = ArenaName;
    }

    public void EndBattle()
    {
        IsBattleStarted = false;
        var data = new JsonObject();
        data.Add("userId", ValueUtility.Instance.GetPlayer.PlayerId);
        // Both terminate notices go only over a live connection; otherwise only the local flag is
        // cleared.
        if (pclient != null && netState == NetWorkState.CONNECTED)
        {
            pclient.notify("realtime.actionHandler.onTerminateSession", data);
            pclient.notify("realtime.matchMaker.terminateSession", data);
        }
    }

    public void LoadScene()
    {
        // Ignores the call while an earlier async load is still running, so loads never overlap.
        if (Loading == null || (Loading != null && Loading.isDone))
        {
            // Names beginning with "arena" in any letter case go through the arena loading scene;
            // all others go through the menu one.
            if (ArenaName.StartsWith("arena", StringComparison.OrdinalIgnoreCase))
            {
                Loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("scn_loading_arena");
            }
            else {
                Loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("scn_loading_menu");
            }
        }
    }

    public void StartSearch()
    {
        startSearch = true;
        IsBattleStarted = false;
        ShowChestAnimation = false;
    }

    public void StopSearch()
    {
        JsonObject data = new JsonObject();
        data.Add("userId", ValueUtility.Instance.GetPlayer.PlayerId);
        if (pclient != null && netState == NetWorkState.CONNECTED)
        {
            pclient.notify("realtime.matchMaker.cancelFindMatch", data);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Handles at most one queued opponent action per frame, oldest first, and only once the
        // arena scene is active.
        lock (actions)
        if (actions.Count > 0 && IsArenaScene)
        {

            if (enemy == null)
            {
                // Finds the controller lazily because it exists only in the arena scene.
                enemy = GameObject.Find("EnemyController").GetComponent<EnemyController>();
            }
            switch (actions[0].actionType)
            {
                case ActionType.CharacterDeploy:
                    enemy.OpponentAction(actions[0].name, actions[0].tileNum, actions[0].tileRowNum, actions[0].LocalTime);
                    break;
                case ActionType.DarkElixirActive:
                    enemy.OpponentDarkElixirActive(actions[0].effect);
                    break;
                case ActionType.Chat:
                    enemy.OpponentChat(actions[0].chat);
                    break;
                default:
                    break;
            }
            actions.RemoveAt(0);
        }

        // Socket callbacks only raise flags; Unity objects and coroutines are touched here, on the
        // main thread.
        if (startSearch)
        {
            startSearch = false;
            // Search starts a connection only when real-time mode is on; otherwise nothing happens
            // here.
            if (StaticValue.UseRealTime)
            {
                resumeConnection = false;
                StartCoroutine(PomeloCoroutine());
            }
        }
        if (reconnect)
        {
            reconnect = false;
            StartCoroutine(PomeloCoroutine());
        }
        if (loadArena)
        {
            if (Loading == null || (Loading != null && Loading.isDone))
            {
                if (ArenaName.StartsWith("arena", StringComparison.OrdinalIgnoreCase))
                {
                    Loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("scn_loading_arena");
                }
                else {
                    Loading = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("scn_loading_menu");
                }
                loadArena = false;
            }
        }
        if (enableLevelController)
        {
            CharactersObjects.Instance.levelControllerGO.SetActive(true);
            CharactersObjects.Instance.MatchMaking.GetComponent<FakeLoading>().CompleteLoading();
            PlayMakerFSM fsm = CharactersObjects.Instance.MatchMaking.GetComponent<PlayMakerFSM>();
            fsm.SendEvent("StartGame");
            enableLevelController = false;
        }
    }

    public enum ActionType
    {
        CharacterDeploy,
        DarkElixirActive,
        Chat

    }

    void FixedUpdate()
    {
        if (IsArenaScene && IsBattleStarted)
        {
            // Counts match time only during an arena battle; this value is sent as localTime with
            // each deploy.
            GameTimer += Time.deltaTime;
        }
    }

    bool resumeConnection;

    IEnumerator PomeloCoroutine()
    {
        // Runs the client setup through Thread Ninja's async coroutine, off Unity's main thread.
        yield return this.StartCoroutineAsync(PomeloInit());
    }

    IEnumerator PomeloInit()
    {
        pclient.initClient(StaticValue.RtServerAddress, StaticValue.RtServerPort, () =>
        {
            // Every new connection but a resumed battle's resets the battle flags before matchmaking.
            if (!resumeConnection)
            {
                IsBattleStarted = false;
                ShowChestAnimation = false;
            }
            var connProp = new JsonObject();
            connProp.Add("admin", "admin");

            //Connect to server.
            pclient.connect(connProp, new Action<JsonObject>((data) =>
            {
                RTViewModel model = new RTViewModel();
                model.userId = ValueUtility.Instance.GetPlayer.PlayerId;
                model.userArena = ValueUtility.Instance.GetPlayer.ArenaLevel;
                model.userTrophy = ValueUtility.Instance.GetPlayer.Trophy;
                model.userName = ValueUtility.Instance.GetPlayer.Name;
                model.clanId = ValueUtility.Instance.GetPlayer.ClanId != null ? ValueUtility.Instance.GetPlayer.ClanId.Value : 0;
                model.clanName = ValueUtility.Instance.GetPlayer.ClanName ?? string.Empty;
                model.isFake = false;
                model.version = InitMarketBehavior.Instance.VersionCode.ToString();
                model.userLevel = ValueUtility.Instance.GetPlayer.Level;
                model.deck = JsonConvert.SerializeObject(ValueUtility.Instance.BattleCards());
                if (resumeConnection)
                {
                    pclient.notify("realtime.matchMaker.resumeMatch", model.ToJSONObject());
                }
                else {
                    pclient.notify("realtime.matchMaker.findMatch", model.ToJSONObject());
                }
            }));
            // Invoked when the server sends transact infomation! 
            pclient.on("onStartBattle", new Action<JsonObject>(onStartBattle));
            pclient.on("onResumeBattle", new Action<JsonObject>(onResumeBattle));
            pclient.on("onCharacterDeploy", new Action<JsonObject>(onCharacterDeploy));
            pclient.on("onDarkElixirActive", new Action<JsonObject>(onDarkElixirActive));
            pclient.on("onChat", new Action<JsonObject>(onChat));
            pclient.on("onTerminateSession", new Action<JsonObject>(onTerminateSession));
            // The host id is always the local player, whichever side the server lists first.
            HostPlayerID = ValueUtility.Instance.GetPlayer.PlayerId;
        });

        yield break;
    }

    void onStartBattle(JsonObject data)
    {
        // Repeated start notices are ignored once a battle is running.
        if (IsBattleStarted == false)
        {
            RTViewModel playerOne = JsonConvert.DeserializeObject<RTViewModel>((string)data["playerOne"]);
            RTViewModel playerTwo = JsonConvert.DeserializeObject<RTViewModel>((string)data["playerTwo"]);
            RTViewModel model = null;

            // The opponent is whichever entry is not the local player.
            if (playerOne.userId == HostPlayerID)
            {
                model = playerTwo;
                GuestPlayerID = (int)playerTwo.userId;
            }
            else
            {
                model = playerOne;
                GuestPlayerID = (int)playerOne.userId;
            }
            if (model.isFake == true)
            {
                IsAIActive = true;
            }
            else {
                IsAIActive = false;
            }
            EnemyDeck = JsonConvert.DeserializeObject<List<CardModel>>(model.deck);
            // A level of 0 from the server is shown as 1.
            EnemyLevel = model.userLevel == 0 ? 1 : model.userLevel;
            EnemyTrophy = model.userTrophy;
            EnemyClanName = model.clanName;
            EnemyUsername = model.userName;
            GameTimer = 0;
            IsBattleStarted = true;
            ShowChestAnimation = false;
            // Only raises the flag; Update activates the level controller on the main thread.
            enableLevelController = true;
        }
    }

    void onResumeBattle(JsonObject data)
    {
        Debug.LogWarning("Session Resumed");
    }

    void onTerminateSession(JsonObject data)
    {
        // When the session ends mid-battle, the AI takes over the opponent, and incoming moves are
        // dropped.
        if (IsBattleStarted)
        {
            IsAIActive = true;
        }
    }

    public void StartAIBattle()
    {
        if (IsBattleStarted == false)
        {
            // Refills the queue when empty; if refilling adds nothing, the dequeue below throws.
            if (extermeQueue.Count == 0)
                FillExtremeQueue();

            isExtremeActive = extermeQueue.Dequeue();

            // Saved after each dequeue so a used flag is not reused after a restart.
            ES2.Save(extermeQueue, StaticValue.ExtermeQueue);


            if (isExtremeActive)
            {
                PlayerService.GetExtremeOpponent(ValueUtility.Instance.GetPlayer.PlayerId, (RTViewModel model) =>
                {
                    EnemyDeck = JsonConvert.DeserializeObject<List<CardModel>>(model.deck);
                    EnemyLevel = model.userLevel == 0 ? 1 : model.userLevel;
                    EnemyTrophy = model.userTrophy;
                    EnemyClanName = model.clanName;
                    EnemyUsername = model.userName;
                    GuestPlayerID = (int)model.userId;
                    IsAIActive = true;
                    GameTimer = 0;
                    IsBattleStarted = true;
                    ShowChestAnimation = false;
                    enableLevelController = true;
                });
            }
            else {
                PlayerService.GetOpponent(ValueUtility.Instance.GetPlayer.PlayerId, (RTViewModel model) =>
                {
                    EnemyDeck = JsonConvert.DeserializeObject<List<CardModel>>(model.deck);
                    EnemyLevel = model.userLevel == 0 ? 1 : model.userLevel;
                    EnemyTrophy = model.userTrophy;
                    EnemyClanName = model.clanName;
                    EnemyUsername = model.userName;
                    GuestPlayerID = (int)model.userId;
                    IsAIActive = true;
                    GameTimer = 0;
                    IsBattleStarted = true;
                    ShowChestAnimation = false;
                    enableLevelController = true;
                });
            }
        }

    }

    /// <summary>
    /// Number of non-extreme slots among ten: 0.2 times the win percentage minus recent wins,
    /// clamped to 0..10. For 80% and 2 wins, round(16 - 2) = 14, which clamps to 10.
    /// </summary>
    int CheckForExtreme(int winPer, int wins)
    {
        return Mathf.Clamp(Mathf.RoundToInt((0.2f * winPer) - wins), 0, 10);
    }

    void onCharacterDeploy(JsonObject data)
    {
        try
        {
            // While the AI plays the opponent, network moves are ignored.
            if (IsAIActive)
                return;

            // Accepts only messages from the current guest addressed to this player.
            if ((int.Parse(data["from"].ToString()) == GuestPlayerID) &&
                (int.Parse(data["target"].ToString()) == HostPlayerID)
                )
            {
                CardName name = ParseEnum<CardName>(data["characterName"].ToString());
                int tileNum = int.Parse(data["tileNum"].ToString());
                int tileRowNum = int.Parse(data["tileRowNum"].ToString());
                float localTime = float.Parse(data["localTime"].ToString());

                ActionModel action = new ActionModel();
                action.actionType = ActionType.CharacterDeploy;
                action.name = name;
                action.tileNum = tileNum;
                action.tileRowNum = tileRowNum;
                action.LocalTime = localTime;
                // Queued here and applied in Update, because this runs on the socket callback.
                lock (actions)
                    actions.Add(action);
            }
        }
        catch (Exception e)
        {
            // A bad field, number or enum name drops the message and logs it.
            Debug.LogError(e.Message);
        }
    }

    void onDarkElixirActive(JsonObject data)
    {
        try
        {
            if (IsAIActive)
                return;
            if ((int.Parse(data["from"].ToString()) == GuestPlayerID) &&
                (int.Parse(data["target"].ToString()) == HostPlayerID)
                )
            {

                EffectType effect = ParseEnum<EffectType>(data["effect"].ToString());
                ActionModel action = new ActionModel();
                action.actionType = ActionType.DarkElixirActive;
                action.effect = effect;

                lock (actions)
                    actions.Add(action);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    void onChat(JsonObject data)
    {
        try
        {
            if (IsAIActive)
                return;
            if ((int.Parse(data["from"].ToString()) == GuestPlayerID) &&
               (int.Parse(data["target"].ToString()) == HostPlayerID)
               )
            {
                GameChat.Chat chat = ParseEnum<GameChat.Chat>(data["chat"].ToString());
                ActionModel action = new ActionModel();
                action.actionType = ActionType.Chat;
                action.chat = chat;

                lock (actions)
                    actions.Add(action);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public void SendDeployMessage(OpponentAction action)
    {
        if (pclient == null) return;

        try
        {
            JsonObject msg = new JsonObject();
            msg.Add("hpid", HostPlayerID);
            msg.Add("gpid", GuestPlayerID);
            msg.Add("characterName", action.characterName.ToString());
            msg.Add("tileNum", action.tileNum);
            msg.Add("tileRowNum", action.tileRowNum);
            msg.Add("localTime", GameTimer);
            pclient.request("realtime.actionHandler.onCharacterDeploy", msg, new Action<JsonObject>((data) =>
            {
            }));
        }
        catch (Exception)
        {

        }

    }

    public void SendDarkElixirMessage(EffectType Effect)
    {
        if (pclient == null) return;

        try
        {
            JsonObject msg = new JsonObject();
            msg.Add("hpid", HostPlayerID);
            msg.Add("gpid", GuestPlayerID);
            msg.Add("effect", Effect.ToString());
            pclient.request("realtime.actionHandler.onDarkElixirActive", msg, new Action<JsonObject>((data) =>
            {
            }));
        }
        catch (Exception)
        {

        }

    }

    public void SendChatMessage(GameChat.Chat chat)
    {
        if (pclient == null) return;

        try
        {
            JsonObject msg = new JsonObject();
            msg.Add("hpid", HostPlayerID);
            msg.Add("gpid", GuestPlayerID);
            msg.Add("chat", chat.ToString());
            pclient.request("realtime.actionHandler.onChat", msg, new Action<JsonObject>((data) =>
            {
            }));
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Case-insensitive; throws on unknown names, which the handlers catch.
    /// </summary>
    public static T ParseEnum<T>(string value)
    {
        return (T)Enum.Parse(typeof(T), value, true);
    }

    public class ActionModel
    {
        public ActionType actionType { get; set; }
        public CardName name { get; set; }
        public int tileNum { get; set; }
        public int tileRowNum { get; set; }
        public float LocalTime { get; set; }
        public EffectType effect { get; set; }
        public GameChat.Chat chat { get; set; }
    }
}
