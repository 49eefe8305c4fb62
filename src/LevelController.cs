/*
 * Runs a single battle level. Awake builds the card matchup tables and a stat list, reads gameplay
 * timings from config, and creates both towers. It then deals four hand cards from the player's
 * battle deck, wires up the HUD and dark elixir buttons, and starts an EnemyController on the same
 * LevelModel. FixedUpdate refills normal and dark elixir in 0.01 steps unless paused, and
 * changeElixirValue clamps the value and pushes it to the HUD and a ChangeElixirMessage. ShowCards
 * has to finish before any card is placed, because OnPlaceCard promotes the preview card it
 * creates into the emptied slot. The names in hand and the last placed name are kept in
 * givenCardsList and placedCards so that NextCard skips them.
 */
using System.Collections.Generic;
using Pathfinding;
using System;
using System.Linq;
using Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.UI;
using CodeControl;

/// <summary>
/// Creates its own LevelModel in Awake instead of receiving one, and passes that same model
/// instance to the EnemyController it instantiates.
/// </summary>
public class LevelController : CodeControl.Controller<LevelModel>, IPause
{

    /// <summary>
    /// Maps a card name to a Balance holding Likes, Affiliates and Opponents name lists; it is
    /// filled only in Awake. Dictionary.Add throws on a repeated key, so each card name can be
    /// registered once.
    /// </summary>
    public Dictionary<CardName, Balance> BalansList = new Dictionary<CardName, Balance>();

    /// <summary>
    /// These helper lists are spliced into Balance entries with AddRange, which copies their
    /// contents at the moment of the call, so they must be filled before the Balance blocks that
    /// use them.
    /// </summary>
    public List<CardName> BuildingList = new List<CardName>();
    public List<CardName> AirGround = new List<CardName>();
    public List<CardName> AreaDamage = new List<CardName>();
    public List<CardName> LowHitPointList = new List<CardName>();
    public List<CardName> HighHitPointList = new List<CardName>();

    public GameObject PlayerTower;
    public GameObject EnemyTower;
    /// <summary>
    /// Seconds needed for one whole elixir, because each tick adds 0.01 after a wait of this value
    /// divided by 100; Awake overwrites the default from config.
    /// </summary>
    public float elixirIncreaseTime = 2.5f;
    /// <summary>
    /// Same rule as elixirIncreaseTime, applied to darkElixir.Amount; Awake also replaces this
    /// value from config.
    /// </summary>
    private float darkElixirIncreaseTime = 5f;
    /// <summary>
    /// The current elixir count; changeElixirValue keeps it between 0 and 10 once it has run, and
    /// the HUD counter shows its integer part.
    /// </summary>
    public float elixirValue = 6;

    /// <summary>
    /// Names of the cards currently dealt to hand; ShowCards and OnPlaceCard add to it and
    /// OnPlaceCard removes the placed name, and NextCard excludes every name listed here.
    /// </summary>
    private List<CardName> givenCardsList = new List<CardName>();
    /// <summary>
    /// After any placement this holds exactly one name, the most recent one, because OnPlaceCard
    /// trims it back whenever it reaches two.
    /// </summary>
    private Queue<CardName> placedCards = new Queue<CardName>(); //son yerleştirilen kart
    public int[] characterCounter = new int[9];
    public Transform BulletsParent;
    /// <summary>
    /// World widths of the tile at column 5 in rows 1 to 3, measured once in Awake from each tile's
    /// BoxCollider.
    /// </summary>
    public float row1TileWidth;
    public float row2TileWidth;
    public float row3TileWidth;
    private List<CardModel> cardList = new List<CardModel>();
    /// <summary>
    /// The player's battle deck from ValueUtility.BattleCards(); both the opening deal and every
    /// NextCard draw pick from it.
    /// </summary>
    public List<CardModel> SelectedCardList = new List<CardModel>();
    private string ArenaName = string.Empty;
    /// <summary>
    /// The upcoming card shown next to the hand; its Card is set in ShowCards, and each placement
    /// swaps the model for a fresh one.
    /// </summary>
    private PreviewLevelCardModel previewLevelCardModel = new PreviewLevelCardModel();
    public CodeControl.ModelRef<TowerModel> PlayerTowerModel;
    public CodeControl.ModelRef<TowerModel> EnemyTowerModel;

    /// <summary>
    /// Static multiplier on the elixir tick interval, so other code can change refill speed
    /// mid-battle; because statics outlive the scene, Awake resets it to 1 for each level.
    /// </summary>
    public static float LastMinModifier = 1f;
    /// <summary>
    /// Seconds left until the next 0.01 elixir tick; the value counts down in FixedUpdate.
    /// </summary>
    private float elixirTimer;
    private float darkElixirTimer;
    private GameObject chatPanel;
    private GameObject elixirPanel;
    private Animator chatPanelAnimator;
    private Slider elixirSlider;
    private Text elixirCounterText;
    private Animator[] cardPanelAnimator;
    /// <summary>
    /// Counts every card controller created through createLevelCardController, both the initial
    /// hand and each replacement.
    /// </summary>
    public int createdCard = 0;

    private Button chatButton;

    public bool pause = false;
    private PlayMakerFSM CardAnalytics;
    private DarkElixir darkElixir;
    private GameObject SpellPanel;

    private PlayMakerFSM shakeElixirFsm;
    /// <summary>
    /// Mirrors whether the shake FSM was last told to start, so StartShake and StopShake are each
    /// sent once per crossing of 10 elixir rather than on every tick.
    /// </summary>
    private bool isShaking;

    /// <summary>
    /// Pause and Resume only flip the flag. FixedUpdate checks it, so both elixir timers freeze in
    /// place and pick up where they left off, because nothing resets them.
    /// </summary>
    public void Pause()
    {
        pause = true;
    }

    public void Resume()
    {
        pause = false;
    }
    // Use this for initialization
    void Awake()
    {
        // LevelCards and Cards must exist before the deal below and OnPlaceCard add to them.
        model = new LevelModel();
        model.LevelCards = new CodeControl.ModelRefs<LevelCardModel>();
        model.Cards = new CodeControl.ModelRefs<CardModel>();

        // BuildingList is filled first so the giant and balloon entries below copy cannon through
        // AddRange.
        BuildingList.Add(CardName.cannon);

        AirGround.Add(CardName.archers);
        AirGround.Add(CardName.musketeer);
        AirGround.Add(CardName.wizard);
        AirGround.Add(CardName.valkyrie);
        AirGround.Add(CardName.wizard);
        AirGround.Add(CardName.witch);

        LowHitPointList.Add(CardName.archers);
        LowHitPointList.Add(CardName.bomber);
        LowHitPointList.Add(CardName.goblin);
        LowHitPointList.Add(CardName.spear_goblins);
        LowHitPointList.Add(CardName.guards);
        LowHitPointList.Add(CardName.mini_pekka);
        LowHitPointList.Add(CardName.skeleton);

        HighHitPointList.Add(CardName.balloon);
        HighHitPointList.Add(CardName.giant);
        HighHitPointList.Add(CardName.giant_skeleton);
        HighHitPointList.Add(CardName.knight);
        HighHitPointList.Add(CardName.prince);
        HighHitPointList.Add(CardName.valkyrie);


        // Each block below creates a new Balance, fills it and stores it under one key; reusing
        // the local variable is fine because the dictionary keeps its own reference to each
        // object.
        Balance balance = new Balance();
        balance.Affiliates.Add(CardName.archers);
        balance.Affiliates.Add(CardName.musketeer);

        balance.Opponents.Add(CardName.giant);
        balance.Opponents.Add(CardName.musketeer);
        balance.Opponents.Add(CardName.prince);
        balance.Opponents.Add(CardName.giant_skeleton);
        balance.Opponents.Add(CardName.witch);

        BalansList.Add(CardName.barbarians, balance);

        balance = new Balance();
        balance.Affiliates.Add(CardName.balloon);
        balance.Affiliates.Add(CardName.prince);
        balance.Affiliates.AddRange(AreaDamage);

        balance.Opponents.Add(CardName.mortar);
        balance.Opponents.Add(CardName.xbow);
        // BuildingList holds only cannon at this point, so giant's Opponents ends as mortar, xbow,
        // cannon.
        balance.Opponents.AddRange(BuildingList);

        BalansList.Add(CardName.giant, balance);

        balance = new Balance();
        balance.Affiliates.Add(CardName.giant);

        balance.Opponents.Add(CardName.wizard);
        balance.Opponents.Add(CardName.giant);
        balance.Opponents.Add(CardName.valkyrie);
        balance.Opponents.Add(CardName.musketeer);
        balance.Opponents.Add(CardName.prince);
        balance.Opponents.Add(CardName.giant_skeleton);


        BalansList.Add(CardName.mini_pekka, balance);

        balance = new Balance();
        balance.Affiliates.Add(CardName.mini_pekka);
        balance.Affiliates.Add(CardName.prince);
        balance.Affiliates.Add(CardName.goblin);
        balance.Affiliates.Add(CardName.hog_rider);

        // LowHitPointList adds seven names here, and List keeps duplicates, so spear_goblins
        // appears twice in valkyrie's Opponents after the line below.
        balance.Opponents.AddRange(LowHitPointList);
        balance.Opponents.Add(CardName.witch);
        balance.Opponents.Add(CardName.musketeer);
        balance.Opponents.Add(CardName.spear_goblins);


        BalansList.Add(CardName.valkyrie, balance);


        balance = new Balance();
        balance.Likes.Add(CardName.musketeer);
        balance.Affiliates.Add(CardName.mini_pekka);
        balance.Affiliates.Add(CardName.prince);
        balance.Affiliates.Add(CardName.goblin);
        balance.Affiliates.Add(CardName.hog_rider);

        balance.Opponents.AddRange(HighHitPointList);
        balance.Opponents.Add(CardName.witch);
        balance.Opponents.Add(CardName.musketeer);
        balance.Opponents.Add(CardName.spear_goblins);

        BalansList.Add(CardName.wizard, balance);



        balance = new Balance();
        balance.Likes.Add(CardName.spear_goblins);

        balance.Affiliates.Add(CardName.giant);
        balance.Affiliates.Add(CardName.baby_dragon);

        balance.Opponents.Add(CardName.mini_pekka);
        balance.Opponents.Add(CardName.minions);
        balance.Opponents.Add(CardName.spear_goblins);
        balance.Opponents.Add(CardName.goblin);
        balance.Opponents.Add(CardName.balloon);

        BalansList.Add(CardName.archers, balance);

        balance = new Balance();

        balance.Affiliates.Add(CardName.giant);
        balance.Affiliates.Add(CardName.barbarians);
        balance.Affiliates.AddRange(HighHitPointList);

        balance.Opponents.Add(CardName.giant);
        balance.Opponents.Add(CardName.minions);
        balance.Opponents.Add(CardName.baby_dragon);
        balance.Opponents.Add(CardName.sparky);

        BalansList.Add(CardName.witch, balance);

        balance = new Balance();

        balance.Affiliates.Add(CardName.giant);
        balance.Affiliates.Add(CardName.giant_skeleton);
        balance.Affiliates.Add(CardName.archers);
        balance.Affiliates.Add(CardName.skeleton);
        balance.Affiliates.Add(CardName.goblin);
        balance.Affiliates.Add(CardName.spear_goblins);

        balance.Opponents.Add(CardName.giant);
        balance.Opponents.Add(CardName.minions);
        balance.Opponents.Add(CardName.baby_dragon);
        balance.Opponents.Add(CardName.sparky);

        BalansList.Add(CardName.knight, balance);

        balance = new Balance();
        balance.Affiliates.Add(CardName.giant);
        balance.Affiliates.Add(CardName.giant_skeleton);

        balance.Opponents.Add(CardName.cannon);
        balance.Opponents.Add(CardName.baby_dragon);
        balance.Opponents.Add(CardName.balloon);
        balance.Opponents.Add(CardName.prince);
        balance.Opponents.Add(CardName.xbow);

        BalansList.Add(CardName.musketeer, balance);

        balance = new Balance();
        balance.Affiliates.Add(CardName.balloon);
        balance.Affiliates.Add(CardName.rage);
        balance.Affiliates.AddRange(LowHitPointList);
        balance.Affiliates.Add(CardName.dark_prince);
        balance.Affiliates.Add(CardName.knight);

        balance.Opponents.Add(CardName.giant);
        balance.Opponents.Add(CardName.barbarians);

        BalansList.Add(CardName.prince, balance);


        balance = new Balance();

        balance.Affiliates.Add(CardName.prince);

        balance.Opponents.Add(CardName.baby_dragon);
        balance.Opponents.Add(CardName.minions);
        balance.Opponents.Add(CardName.archers);
        balance.Opponents.Add(CardName.spear_goblins);
        balance.Opponents.Add(CardName.barbarians);
        balance.Opponents.AddRange(LowHitPointList);
        balance.Opponents.Add(CardName.valkyrie);
        balance.Opponents.Add(CardName.witch);
        balance.Opponents.Add(CardName.cannon);
        balance.Opponents.Add(CardName.xbow);

        BalansList.Add(CardName.baby_dragon, balance);


        balance = new Balance();
        balance.Affiliates.Add(CardName.knight);
        balance.Affiliates.Add(CardName.giant);

        balance.Opponents.Add(CardName.mini_pekka);
        balance.Opponents.Add(CardName.skeleton);
        balance.Opponents.Add(CardName.goblin);
        balance.Opponents.Add(CardName.spear_goblins);
        balance.Opponents.Add(CardName.archers);
        balance.Opponents.Add(CardName.barbarians);

        BalansList.Add(CardName.bomber, balance);


        balance = new Balance();

        balance.Opponents.Add(CardName.mini_pekka);
        balance.Opponents.Add(CardName.musketeer);
        balance.Opponents.Add(CardName.prince);

        BalansList.Add(CardName.skeleton, balance);


        balance = new Balance();
        balance.Affiliates.Add(CardName.hog_rider);
        balance.Affiliates.Add(CardName.balloon);
        balance.Affiliates.Add(CardName.dark_prince);
        balance.Affiliates.Add(CardName.mini_pekka);
        balance.Affiliates.Add(CardName.wizard);
        balance.Affiliates.Add(CardName.bomber);
        balance.Affiliates.Add(CardName.baby_dragon);

        balance.Opponents.Add(CardName.giant);
        balance.Opponents.Add(CardName.prince);
        balance.Opponents.Add(CardName.sparky);
        balance.Opponents.Add(CardName.mortar);
        balance.Opponents.Add(CardName.xbow);

        BalansList.Add(CardName.giant_skeleton, balance);

        balance = new Balance();
        balance.Likes.Add(CardName.barbarians);
        balance.Affiliates.Add(CardName.mini_pekka);

        balance.Opponents.Add(CardName.sparky);
        balance.Opponents.Add(CardName.prince);
        balance.Opponents.Add(CardName.dark_prince);
        balance.Opponents.Add(CardName.musketeer);

        BalansList.Add(CardName.guards, balance);


        balance = new Balance();
        balance.Likes.Add(CardName.skeleton);

        balance.Affiliates.Add(CardName.barbarians);
        balance.Affiliates.Add(CardName.mini_pekka);
        balance.Affiliates.Add(CardName.valkyrie);
        balance.Affiliates.Add(CardName.miner);
        balance.Affiliates.Add(CardName.hog_rider);

        balance.Opponents.Add(CardName.musketeer);
        balance.Opponents.Add(CardName.prince);
        balance.Opponents.Add(CardName.mini_pekka);
        balance.Opponents.Add(CardName.giant);
        balance.Opponents.Add(CardName.giant_skeleton);

        BalansList.Add(CardName.goblin, balance);

        balance = new Balance();
        balance.Likes.Add(CardName.skeleton);

        balance.Affiliates.Add(CardName.giant);
        balance.Affiliates.Add(CardName.giant_skeleton);
        balance.Affiliates.Add(CardName.barbarians);

        balance.Opponents.Add(CardName.balloon);
        balance.Opponents.Add(CardName.minions);

        BalansList.Add(CardName.spear_goblins, balance);

        balance = new Balance();
        balance.Likes.Add(CardName.skeleton);

        balance.Affiliates.Add(CardName.freeze);
        balance.Affiliates.Add(CardName.rage);
        balance.Affiliates.Add(CardName.spear_goblins);
        balance.Affiliates.Add(CardName.mini_pekka);
        balance.Affiliates.Add(CardName.knight);
        balance.Affiliates.Add(CardName.minions);
        balance.Affiliates.Add(CardName.lava_hound);

        balance.Opponents.Add(CardName.wizard);
        balance.Opponents.Add(CardName.baby_dragon);
        balance.Opponents.Add(CardName.bomber);
        balance.Opponents.Add(CardName.xbow);
        balance.Opponents.AddRange(BuildingList);

        BalansList.Add(CardName.balloon, balance);

        // The three config reads replace the field initializer values, so the defaults declared
        // above are in effect only until this point.
        PomeloScript.Instance.BattleStartTime = ValueUtility.Instance.TimeNow;
        darkElixirIncreaseTime = ValueUtility.Instance.Config.GamePlayVariables.LevelController_darkElixirIncreaseTime;
        elixirIncreaseTime = ValueUtility.Instance.Config.GamePlayVariables.LevelController_elixirIncreaseTime;
        elixirValue = ValueUtility.Instance.Config.GamePlayVariables.LevelController_elixirValue;

        // Recreated so each level starts from an all-zero counter array.
        characterCounter = new int[9];

        gameObject.AddComponent<PauseComponent>();

        // Setting the timers to one tick interval makes the first 0.01 gain come after a full step
        // and not on the first FixedUpdate.
        elixirTimer = elixirIncreaseTime / 100;
        darkElixirTimer = darkElixirIncreaseTime / 100;
        ArenaName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        // FindChild searches only the direct children of this object; KillThemAll later destroys
        // this transform's GameObject, and all bullets under it go with it.
        BulletsParent = transform.FindChild("BulletsParent");

        // For rows 1 to 3 this measures the column-5 tile; of the values computed inside the loop,
        // only the widths are stored.
        for (int i = 0; i < 3; i++)
        {
            Transform selectedTile = TilesObjects.Instance.GetTile(i + 1, 5).transform;
            BoxCollider collider = selectedTile.GetComponent<BoxCollider>();
            Vector3 position = collider.transform.position;
            float offsetX = collider.center.x * selectedTile.transform.localScale.x;
            float offsetY = collider.center.y * selectedTile.transform.localScale.y;
            float width = collider.size.x * selectedTile.transform.localScale.x;
            float height = collider.size.y * selectedTile.transform.localScale.y;
            float x = position.x + offsetX - width / 2;
            float y = position.y + offsetY - height / 2;

            // lossyScale gives the world scale including parents, so the stored width is in world
            // units; the locals above use localScale.
            if (i == 0)
                row1TileWidth = collider.size.x * selectedTile.lossyScale.x;

            if (i == 1)
                row2TileWidth = collider.size.x * selectedTile.lossyScale.x;

            if (i == 2)
                row3TileWidth = collider.size.x * selectedTile.lossyScale.x;
        }



        //initialize towers
        var player = ValueUtility.Instance.GetTowerByLevel(ValueUtility.Instance.GetPlayer.Level);
        // Each tower model comes from the table for its level and is then tagged with its side and
        // placed at the matching scene tower's position.
        player.Type = CharacterType.FRIEND;
        player.Position = PlayerTower.transform.position;

        var enemy = ValueUtility.Instance.GetTowerByLevel(PomeloScript.Instance.EnemyLevel);
        enemy.Type = CharacterType.ENEMY;
        enemy.Position = EnemyTower.transform.position;

        // GameObject.Find returns null when no active object has that name, so these labels and
        // the HUD panels below must be present and active in the scene.
        GameObject.Find("PlayerTowerHitpoint").transform.FindChild("LevelImage").FindChild("LevelText").GetComponent<Text>().text = ValueUtility.Instance.GetPlayer.Level.ToString();
        GameObject.Find("EnemyTowerHitpoint").transform.FindChild("LevelImage").FindChild("LevelText").GetComponent<Text>().text = PomeloScript.Instance.EnemyLevel.ToString();

        // Registered before the towers and the EnemyController are instantiated below.
        CharactersObjects.Instance.levelController = this;

        ProInstantiate<TowerController>(player, PlayerTower);
        ProInstantiate<TowerController>(enemy, EnemyTower);
        // The public PlayerTowerModel and EnemyTowerModel fields hold the same ModelRef objects as
        // the model, not copies.
        model.PlayerTower = new CodeControl.ModelRef<TowerModel>(player);
        model.EnemyTower = new CodeControl.ModelRef<TowerModel>(enemy);
        PlayerTowerModel = model.PlayerTower;
        EnemyTowerModel = model.EnemyTower;

        // A hard-coded stat table. Every troop entry sets Speed, every building entry sets
        // Lifetime in its place, and every spell entry sets Radius or Duration with no bullet.
        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 800, Level = 1, Rarity = CardRarity.Epic, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.baby_dragon, Damage = 100, HitSpeed = 1.8f, Speed = TroopSpeed.Fast, DeployTime = 1, RangeTile = 2, Flight = true, IsAreaDamage = true, Structure = CharacterStructure.Blood, BulletName = BulletsName.par_baby_dragon, BulletSpeed = 6 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 420, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Building, CardName = CardName.tesla, Damage = 64, HitSpeed = 0.8f, Lifetime = 40, DeployTime = 1, RangeTile = 3, Flight = false, IsAreaDamage = false, Structure = CharacterStructure.Mechanical, BulletName = BulletsName.par_tesla, BulletSpeed = 15 });

        cardList.Add(new CardModel { ElixirCost = 5, Hitpoint = 800, Level = 1, Rarity = CardRarity.Rare, Target = CardTarget.AirGround, Type = CardType.Building, CardName = CardName.inferno_tower, Damage = 400, HitSpeed = 0.4f, Lifetime = 40, DeployTime = 1, RangeTile = 3, Flight = false, IsAreaDamage = false, Structure = CharacterStructure.Mechanical, BulletName = BulletsName.par_inferno, BulletSpeed = 6 });

        cardList.Add(new CardModel { ElixirCost = 7, Hitpoint = 3000, Level = 1, Rarity = CardRarity.Legendary, Target = CardTarget.Building, Type = CardType.Troop, CardName = CardName.lava_hound, Damage = 35, HitSpeed = 1.3f, Speed = TroopSpeed.Slow, DeployTime = 1, RangeTile = 2, Flight = true, Structure = CharacterStructure.Blood, BulletName = BulletsName.par_hound, BulletSpeed = 10 });

        cardList.Add(new CardModel { ElixirCost = 3, Hitpoint = 90, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.minions, Damage = 40, HitSpeed = 1.0f, Speed = TroopSpeed.Fast, DeployTime = 1, RangeTile = 2, Flight = true, Count = 3, Structure = CharacterStructure.Blood, BulletName = BulletsName.par_minions, BulletSpeed = 6 });

        cardList.Add(new CardModel { ElixirCost = 6, Hitpoint = 1200, Level = 1, Rarity = CardRarity.Legendary, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.sparky, Damage = 1300, HitSpeed = 5f, Speed = TroopSpeed.Slow, DeployTime = 1, RangeTile = 3, Flight = false, IsAreaDamage = true, Structure = CharacterStructure.Mechanical, BulletName = BulletsName.par_sparky, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 5, Hitpoint = 500, Level = 1, Rarity = CardRarity.Epic, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.witch, Damage = 42, HitSpeed = 1.0f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, IsAreaDamage = true, Structure = CharacterStructure.Blood, BulletName = BulletsName.par_witch, BulletSpeed = 11, HaloHitpoint = 200, HaloHitspeed = 8 });

        cardList.Add(new CardModel { ElixirCost = 7, Hitpoint = 2600, Level = 1, Rarity = CardRarity.Epic, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.pekka, Damage = 450, HitSpeed = 1.8f, Speed = TroopSpeed.Slow, DeployTime = 3, RangeTile = 1, Flight = false, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 700, Level = 1, Rarity = CardRarity.Epic, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.dark_prince, Damage = 125, HitSpeed = 1.5f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 1, Flight = false, IsAreaDamage = true, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 800, Level = 1, Rarity = CardRarity.Rare, Target = CardTarget.Building, Type = CardType.Troop, CardName = CardName.hog_rider, Damage = 160, HitSpeed = 1.5f, Speed = TroopSpeed.VeryFast, DeployTime = 1, RangeTile = 1, Flight = false, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 3, Hitpoint = 700, Level = 1, Rarity = CardRarity.Legendary, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.ice_wizard, Damage = 63, HitSpeed = 1.5f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, IsAreaDamage = true, Structure = CharacterStructure.Blood, BulletName = BulletsName.par_ice_wizard, BulletSpeed = 11 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 600, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Building, CardName = CardName.mortar, Damage = 108, HitSpeed = 5f, Lifetime = 30, DeployTime = 5, RangeTile = 6, Flight = false, IsAreaDamage = true, Structure = CharacterStructure.Mechanical, BulletName = BulletsName.pref_mortar_ball, BulletSpeed = 7 });

        cardList.Add(new CardModel { ElixirCost = 6, Hitpoint = 850, Level = 1, Rarity = CardRarity.Epic, Target = CardTarget.Ground, Type = CardType.Building, CardName = CardName.xbow, Damage = 20, HitSpeed = 0.3f, Lifetime = 40, DeployTime = 5, RangeTile = 6, Flight = false, Structure = CharacterStructure.Mechanical, BulletName = BulletsName.pref_xbow_bullet, BulletSpeed = 15 });

        cardList.Add(new CardModel { ElixirCost = 3, Hitpoint = 125, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.archers, Damage = 40, HitSpeed = 1.2f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Count = 2, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_archer_arrow, BulletSpeed = 10 });

        cardList.Add(new CardModel { ElixirCost = 5, Hitpoint = 1050, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Building, Type = CardType.Troop, CardName = CardName.balloon, Damage = 600, HitSpeed = 3, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 1, Flight = true, Structure = CharacterStructure.Mechanical, BulletName = BulletsName.pref_balloon_bomb, BulletSpeed = 8, DeathDamage = 300 });

        cardList.Add(new CardModel { ElixirCost = 5, Hitpoint = 300, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.barbarians, Damage = 75, HitSpeed = 1.5f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 1, Flight = false, Count = 4, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 3, Hitpoint = 150, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.bomber, Damage = 110, HitSpeed = 1.9f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, IsAreaDamage = true, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_bomber_bomb, BulletSpeed = 7 });

        cardList.Add(new CardModel { ElixirCost = 5, Hitpoint = 2000, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Building, Type = CardType.Troop, CardName = CardName.giant, Damage = 126, HitSpeed = 1.5f, Speed = TroopSpeed.Slow, DeployTime = 1, RangeTile = 1, Flight = false, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 6, Hitpoint = 2000, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.giant_skeleton, Damage = 100, HitSpeed = 1.5f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 1, Flight = false, Structure = CharacterStructure.Blood, DeathDamage = 600 });

        cardList.Add(new CardModel { ElixirCost = 2, Hitpoint = 80, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.goblin, Damage = 80, HitSpeed = 1.1f, Speed = TroopSpeed.VeryFast, DeployTime = 1, RangeTile = 1, Flight = false, Count = 3, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 2, Hitpoint = 52, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.spear_goblins, Damage = 24, HitSpeed = 1.0f, Speed = TroopSpeed.VeryFast, DeployTime = 1, RangeTile = 3, Flight = false, Count = 3, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_goblin_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 3, Hitpoint = 150, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.guards, Damage = 65, HitSpeed = 1.2f, Speed = TroopSpeed.Fast, DeployTime = 1, RangeTile = 1, Flight = false, Count = 3, ShieldHitpoint = 150, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 3, Hitpoint = 660, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.knight, Damage = 75, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 1, Flight = false, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 160, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.mini_pekka, Damage = 300, HitSpeed = 1.8f, Speed = TroopSpeed.Fast, DeployTime = 1, RangeTile = 1, Flight = false, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.musketeer, Damage = 100, HitSpeed = 1.1f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Blood, BulletName = BulletsName.pref_musketeer_bullet, BulletSpeed = 13 });

        cardList.Add(new CardModel { ElixirCost = 5, Hitpoint = 1200, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.prince, Damage = 220, HitSpeed = 1.5f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 1, Flight = false, Structure = CharacterStructure.Blood, ShieldHitpoint = 200 });

        cardList.Add(new CardModel { ElixirCost = 1, Hitpoint = 32, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.skeleton, Damage = 32, HitSpeed = 1.0f, Speed = TroopSpeed.Fast, DeployTime = 1, RangeTile = 1, Flight = false, Count = 3, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 880, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Troop, CardName = CardName.valkyrie, Damage = 120, HitSpeed = 1.0f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 1, Flight = false, IsAreaDamage = true, Structure = CharacterStructure.Blood });

        cardList.Add(new CardModel { ElixirCost = 5, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Troop, CardName = CardName.wizard, Damage = 130, HitSpeed = 1.7f, Speed = TroopSpeed.Medium, DeployTime = 1, RangeTile = 3, Flight = false, IsAreaDamage = true, Structure = CharacterStructure.Blood, BulletName = BulletsName.par_wizard, BulletSpeed = 11 });

        cardList.Add(new CardModel { ElixirCost = 3, Hitpoint = 380, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.Ground, Type = CardType.Building, CardName = CardName.cannon, Damage = 60, HitSpeed = 0.8f, Lifetime = 30, DeployTime = 1, RangeTile = 3, Flight = false, Structure = CharacterStructure.Mechanical, BulletName = BulletsName.pref_cannon_ball, BulletSpeed = 9 });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Spell, CardName = CardName.fire_ball, Damage = 200, Radius = 1.5f, Flight = true, IsAreaDamage = true });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Spell, CardName = CardName.rocket, Damage = 300, Radius = 1.0f, Flight = true, IsAreaDamage = true });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Spell, CardName = CardName.freeze, Flight = true, IsAreaDamage = true, Duration = 4f });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Spell, CardName = CardName.rage, Flight = true, IsAreaDamage = true, Duration = 5f });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Damage = 42, Level = 1, Rarity = CardRarity.Epic, Target = CardTarget.AirGround, Type = CardType.Spell, CardName = CardName.poison, Flight = true, IsAreaDamage = true, Duration = 7f });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Spell, CardName = CardName.lightning, Damage = 300, Radius = 2.0f, Flight = true, IsAreaDamage = true });

        cardList.Add(new CardModel { ElixirCost = 4, Hitpoint = 340, Level = 1, Rarity = CardRarity.Common, Target = CardTarget.AirGround, Type = CardType.Spell, CardName = CardName.arrows, Damage = 150, Radius = 2.0f, Flight = true, IsAreaDamage = true });

        // Restores the default multiplier so the first tick interval of this level equals
        // elixirIncreaseTime / 100.
        LastMinModifier = 1;

        SelectedCardList.AddRange(ValueUtility.Instance.BattleCards());

        // The deal works on a copy, so the RemoveAll and RemoveAt calls below leave
        // SelectedCardList intact.
        var dealPile = new List<CardModel>(SelectedCardList);

        // Only this opening deal applies the filter; NextCard later draws from the full
        // SelectedCardList.
        if (ValueUtility.Instance.GetPlayer.Wins <= 0) //Spell kilidi
            dealPile.RemoveAll(c => c.Type == CardType.Spell);
        // Deals four hand slots numbered 1 to 4 without replacement. The pile needs at least four
        // entries, or indexing the empty list throws. For example, a pile of 8 is picked from 8,
        // 7, 6 and then 5 entries.
        for (int i = 1; i <= 4; i++)
        {
            // Unity's integer Random.Range excludes its upper bound, so rand is always a valid
            // index while the pile is non-empty.
            int rand = UnityEngine.Random.Range(0, dealPile.Count);
            var levelCard = new LevelCardModel();
            levelCard.Card = new CodeControl.ModelRef<CardModel>();
            levelCard.Card.Model = dealPile[rand];
            levelCard.CardNumber = i;

            model.LevelCards.Add(levelCard);
            dealPile.RemoveAt(rand);
        }
        // The panels, slider and counter are looked up once here and then used by
        // changeElixirValue and OnChatButtonClicked.
        chatPanel = GameObject.Find("ChatPanel");
        elixirPanel = GameObject.Find("ElixirPanel");
        chatPanelAnimator = chatPanel.GetComponentInChildren<Animator>();
        elixirSlider = elixirPanel.GetComponentInChildren<Slider>();
        elixirSlider.value = 0;
        elixirCounterText = GameObject.Find("ElixirCounter").GetComponentInChildren<Text>();
        // Paired with RemoveListener in OnDestroy, so placement messages stop reaching this
        // controller once it is destroyed.
        Message.AddListener<LevelCardDragMessage>(OnPlaceCard);
        // The enemy controller receives the same LevelModel instance, so both see the same towers,
        // LevelCards and Cards.
        Instantiate<EnemyController>(model, transform);
        SpellPanel = CharactersObjects.Instance.SpellPanel;
        darkElixir = SpellPanel.GetComponent<DarkElixir>();
        // Expects the level's spell list to contain Attack, Heal and Defence entries; the first
        // match of each is cloned as a FRIEND copy for the player.
        var spells = ValueUtility.Instance.GetDarkElixirByLevel(ValueUtility.Instance.GetPlayer.Level);
        darkElixir.PlayerAttack = spells.Where(d => d.EffectType == EffectType.Attack).FirstOrDefault().Clone(CharacterType.FRIEND);
        darkElixir.PlayerHeal = spells.Where(d => d.EffectType == EffectType.Heal).FirstOrDefault().Clone(CharacterType.FRIEND);
        darkElixir.PlayerDefence = spells.Where(d => d.EffectType == EffectType.Defence).FirstOrDefault().Clone(CharacterType.FRIEND);
        darkElixir.Amount = ValueUtility.Instance.Config.GamePlayVariables.LevelController_darkElixirValue;
        // Each lambda reads darkElixir and the spell's Level when clicked, not when registered, so
        // it always reports the current spell's level.
        SpellPanel.transform.FindChild("Heal").GetChild(0).GetComponent<Button>().onClick.AddListener(() => { ActiveSpell(EffectType.Heal, darkElixir.PlayerHeal.Level); });
        SpellPanel.transform.FindChild("Attack").GetChild(0).GetComponent<Button>().onClick.AddListener(() => { ActiveSpell(EffectType.Attack, darkElixir.PlayerAttack.Level); });
        SpellPanel.transform.FindChild("Defence").GetChild(0).GetComponent<Button>().onClick.AddListener(() => { ActiveSpell(EffectType.Defence, darkElixir.PlayerDefence.Level); });

        // The first FSM named ShakeElixir under the battle HUD drives the elixir bar shake in
        // changeElixirValue.
        var hudFsms = CharactersObjects.Instance.BattleHUD.GetComponentsInChildren<PlayMakerFSM>();
        shakeElixirFsm = hudFsms.FirstOrDefault(n => n.FsmName == "ShakeElixir");
    }

    protected override void OnInitialize()
    {

    }

    /// <summary>
    /// Starts the chosen dark elixir effect, reports it through PomeloScript, and then logs it to
    /// the CardAnalytics FSM under the effect's name, for example "Heal", with the given level.
    /// </summary>
    private void ActiveSpell(EffectType effect, int level)
    {
        // Looked up lazily on the first spell and cached for later calls.
        if (CardAnalytics == null)
            CardAnalytics = GameObject.Find("CardAnalytics").GetComponent<PlayMakerFSM>();
        switch (effect)
        {
            case EffectType.Attack: darkElixir.StartEffect(darkElixir.PlayerAttack); PomeloScript.Instance.SendDarkElixirMessage(effect); break;
            case EffectType.Heal: darkElixir.StartEffect(darkElixir.PlayerHeal); PomeloScript.Instance.SendDarkElixirMessage(effect); break;
            case EffectType.Defence: darkElixir.StartEffect(darkElixir.PlayerDefence); PomeloScript.Instance.SendDarkElixirMessage(effect); break;
        }
        // The FSM variables are set before SendEvent so the CardPlace event reads this spell's
        // name and level.
        CardAnalytics.FsmVariables.FindFsmString("CardName").Value = effect.ToString();
        CardAnalytics.FsmVariables.FindFsmInt("CardLevel").Value = level;
        CardAnalytics.SendEvent("CardPlace");
    }

    protected override void OnDestroy()
    {
        Message.RemoveListener<LevelCardDragMessage>(OnPlaceCard);
        base.OnDestroy();
    }

    /// <summary>
    /// Handles a card dropped from hand: it pays the cost, promotes the preview into the freed slot
    /// and picks a new preview. It reads previewLevelCardModel.Card, so ShowCards must have
    /// finished first.
    /// </summary>
    private void OnPlaceCard(LevelCardDragMessage message)
    {
        var card = message.levelCardModel;
        model.Cards.Add(card.Card.Model);
        float elixirCost = card.Card.Model.ElixirCost;
        int cardNumber = card.CardNumber;

        // The cost is subtracted here without a check; changeElixirValue clamps any negative
        // result to 0, so 3 elixir minus a cost of 5 shows 0.
        elixirValue = elixirValue - elixirCost;
        changeElixirValue();
        // List.Remove drops only the first matching name, which keeps the other hand entries when
        // two slots share a name.
        givenCardsList.Remove(card.Card.Model.CardName);
        placedCards.Enqueue(card.Card.Model.CardName);

        // Trace: the first placement leaves one name. The second enqueues to two and dequeues the
        // oldest, leaving one again, so the queue holds only the latest placed name.
        if (placedCards.Count == 2) //en fazla 2 tane kartın denk gelmesini engeller
        {
            placedCards.Dequeue();
        }

        // The placed card's model is deleted before the replacement is added under the same
        // CardNumber, so the slot holds one card at a time.
        card.Delete();
        // The new hand card is a clone of the preview's model, so the card the player was shown is
        // the one that arrives.
        var nextCard = previewLevelCardModel.Clone().Card.Model;
        var nextLevelCard = new LevelCardModel();
        nextLevelCard.Card = new CodeControl.ModelRef<CardModel>(nextCard);
        nextLevelCard.CardNumber = cardNumber;
        model.LevelCards.Add(nextLevelCard);

        createLevelCardController(nextLevelCard, transform);
        // Added to the hand names before NextCard runs below, so the new preview can't duplicate
        // the card just dealt.
        givenCardsList.Add(nextCard.CardName);

        // The old preview model is deleted and a fresh one is built, and a new preview controller
        // is instantiated for it.
        previewLevelCardModel.Delete();
        previewLevelCardModel = new PreviewLevelCardModel();
        previewLevelCardModel.Card = new CodeControl.ModelRef<CardModel>(NextCard());
        CodeControl.Controller.Instantiate<PreviewLevelCardController>("Prefabs/HUD/perf_preview_card", previewLevelCardModel, transform);
    }

    /// <summary>
    /// Returns a point at the tile's world x and one fifth of the collider height above its bottom
    /// edge; z is 0 because of the two-argument Vector3 constructor. The height uses localScale, so
    /// parent scaling is not included.
    /// </summary>
    public Vector3 setPositionOnTile(GameObject tile) //Takes object tile and returns the center with displace y
    {
        BoxCollider collider = tile.GetComponent<BoxCollider>();
        Vector3 position = collider.transform.position;
        float offsetX = collider.center.x * tile.transform.localScale.x;
        float offsetY = collider.center.y * tile.transform.localScale.y;
        float width = collider.size.x * tile.transform.localScale.x;
        float height = collider.size.y * tile.transform.localScale.y;
        float x = position.x + offsetX - width / 2;
        float y = position.y + offsetY - height / 2;
        // Example: position.y 0, center.y 0, size.y 1 and localScale.y 2 give height 2 and a
        // bottom edge of -1, so y is -1 + 0.4 = -0.6.
        Vector3 pos = new Vector3(tile.transform.position.x, y + height * 1 / 5);
        return pos;
    }

    /// <summary>
    /// Both refills run on the physics step and stop while pause is set.
    /// </summary>
    void FixedUpdate()
    {
        if (pause)
        {
            return;
        }
        ElixirIncrease();
        DarkElixirIncrease();
    }

    private void DarkElixirIncrease()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step. The timer is reset rather
        // than carrying the overshoot, so a tick lands on the first step at or past the interval.
        if ((darkElixirTimer -= Time.deltaTime) <= 0)
        {
            // The dark elixir amount is not clamped here.
            darkElixir.Amount += 0.01f;
            darkElixirTimer = darkElixirIncreaseTime / 100;
        }
    }

    private void ElixirIncrease()
    {
        if ((elixirTimer -= Time.deltaTime) <= 0)
        {
            // Routed through changeElixirValue so the value stays capped at 10 and the HUD and
            // listeners update on every tick.
            elixirValue += 0.01f;
            changeElixirValue();
            // LastMinModifier scales the next wait. With an interval of 2.5 and a modifier of 0.5,
            // the wait is 0.0125 s instead of 0.025 s, which doubles the refill rate.
            elixirTimer = elixirIncreaseTime * LastMinModifier / 100;
        }

    }

    /// <summary>
    /// Must be started as a coroutine. It shows the four dealt cards 0.15 s apart, recording each
    /// name as given, and then creates the first preview.
    /// </summary>
    public System.Collections.IEnumerator ShowCards()
    {
        foreach (var card in model.LevelCards)
        {
            givenCardsList.Add(card.Card.Model.CardName);
            createLevelCardController(card, transform);
            yield return new WaitForSeconds(0.15f);
        }

        // The preview is picked after the loop, so all four hand names are already excluded by
        // NextCard.
        previewLevelCardModel.Card = new CodeControl.ModelRef<CardModel>(NextCard());
        var previewCard = Controller.Instantiate<PreviewLevelCardController>("Prefabs/HUD/perf_preview_card", previewLevelCardModel, transform);
        previewCard.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// The shake state is checked before clamping. 10 or more starts the shake once and below 10
    /// stops it once, and a clamped value of exactly 10 keeps it shaking.
    /// </summary>
    private void changeElixirValue()
    {
        if (elixirValue >= 10)
        {
            if (!isShaking)
            {

                isShaking = true;
                shakeElixirFsm.SendEvent("StartShake");
            }
        }
        else if (elixirValue < 10)
        {
            if (isShaking)
            {
                isShaking = false;
                shakeElixirFsm.SendEvent("StopShake");
            }
        }
        // Keeps elixirValue in [0, 10]; for example 10.01 after a tick becomes 10.
        if (elixirValue > 10)
        {
            elixirValue = 10;
        }
        else if (elixirValue < 0)
            elixirValue = 0;
        // The counter shows the truncated whole number, so 6.99 displays as 6 while the slider
        // shows the fraction.
        elixirCounterText.text = ((int)elixirValue).ToString();
        elixirSlider.value = elixirValue;
        // Listeners receive the clamped value on every change, including each 0.01 refill tick.
        Message.Send<ChangeElixirMessage>(new ChangeElixirMessage { Value = elixirValue });
    }

    /// <summary>
    /// Trace: from any Mode other than 1 it sets 1; from 1 the second test is true because 1
    /// differs from 3, so it sets 3; the next click then goes back to 1.
    /// </summary>
    public void OnChatButtonClicked()
    {
        Debug.Log("OnChatButtonClicked");
        if (chatPanelAnimator.GetInteger("Mode") != 1)
        {
            chatPanelAnimator.SetInteger("Mode", 1);
        }
        else if (chatPanelAnimator.GetInteger("Mode") != 3)
        {
            chatPanelAnimator.SetInteger("Mode", 3);
        }
    }

    /// <summary>
    /// Picks a uniform index with Unity's exclusive upper bound; this parameter shadows the
    /// cardList field. An empty list gives index 0, and indexing it throws.
    /// </summary>
    public CardModel randomCard(List<CardModel> cardList)
    {
        int index = UnityEngine.Random.Range(0, cardList.Count);
        return cardList[index];
    }

    /// <summary>
    /// Returns only once a candidate exists, so the deck needs at least one name outside the four
    /// in hand and the one last placed. For example, 8 distinct names leave 3 candidates.
    /// </summary>
    public CardModel NextCard()
    {
        while (true)
        {
            // Ordering by a fresh Guid per element shuffles the candidates, so FirstOrDefault
            // gives a random one, or null when none match.
            var card = SelectedCardList.Where(x => (!givenCardsList.Contains(x.CardName)) && (!placedCards.Contains(x.CardName))).OrderBy(x => Guid.NewGuid()).FirstOrDefault();
            if (card != null) return card;
        }
    }

    /// <summary>
    /// Here the parameter transform shadows the component's transform, so the card is parented
    /// under whatever the caller passes.
    /// </summary>
    public void createLevelCardController(LevelCardModel levelCardModel, Transform transform = null)
    {
        var controller = CodeControl.Controller.Instantiate<LevelCardController>("Prefabs/HUD/pref_card", levelCardModel, transform);
        createdCard++;
        // The local scale is reset after instantiation so the card takes its parent's scale
        // however instantiation set it.
        controller.transform.localScale = new Vector3(1, 1, 1);
    }
    /// <summary>
    /// Destroys every character GameObject in CharactersList and the bullets parent together with
    /// its child bullets.
    /// </summary>
    public void KillThemAll()
    {
        foreach (var character in CharactersList.characters.Values)
        {
            // Unity delays Destroy until the end of the frame, so the loop finishes before any of
            // these objects actually goes away.
            Destroy(character.CharacterObject);
        }
        Destroy(BulletsParent.gameObject);
    }

}
