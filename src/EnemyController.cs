/*
 * Runs the computer opponent in a three-row lane battle. It builds the enemy deck on
 * initialization, adds elixir and dark elixir in 0.01 ticks each fixed step, and each frame either
 * runs a normal decision cycle or, in extreme mode, the ProAttack coroutine. Normal decisions add
 * up player and enemy danger per row and then queue a counter card, an attacking troop with up to
 * two affiliates, or a spell. decision() takes these AITask entries off a linked list when elixir
 * allows. Extreme mode spawns through AttackCharacterSpawn and DefendCharacterSpawn, which share
 * isAttackPhase, CanAttack and a short queue of recently used cards. Every placement, including
 * mirrored moves from OpponentAction, ends in InstantiateCard, which spends the elixir and creates
 * the objects.
 */
using Assets.Scripts.Utilities;
using CodeControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemyController : Controller<LevelModel>, IPause
{
    /// <summary>
    /// Started when an extreme attacker is spawned and stopped when its escort's delay has elapsed;
    /// it is read only for the elapsed-seconds log.
    /// </summary>
    private Stopwatch attackStopwatch;
    /// <summary>
    /// Seconds per full elixir point. The tick interval is this value divided by 100, so 2.5 gives
    /// a 0.01 tick every 0.025 s. SetDifficulty overwrites it.
    /// </summary>
    public float elixirIncreaseTime = 2.5f;
    /// <summary>
    /// Countdown to the next 0.01 elixir tick. It is reset after each tick in ElixirIncrease.
    /// </summary>
    private float elixirTimer;
    /// <summary>
    /// Enemy elixir. changeEnemyElixirValue clamps it to the range 0 to 10 after every change, and
    /// InstantiateCard spends it.
    /// </summary>
    public float elixirValue = 6;
    /// <summary>
    /// Seconds per full dark elixir point. Every darkElixirIncreaseTime / 100 seconds, 0.01 is
    /// added to darkElixir.AmountEnemy, and that amount is not clamped here.
    /// </summary>
    private float darkElixirIncreaseTime = 5;
    private float darkElixirTimer;
    /// <summary>
    /// Blocks both the elixir gain in FixedUpdate and the decisions in Update, and makes pending
    /// spawn coroutines exit without placing.
    /// </summary>
    public bool pause;
    /// <summary>
    /// Blocks only the decisions in Update, so elixir still builds up during the starting pause. It
    /// starts true, so no card is chosen until StartingResume is called.
    /// </summary>
    public bool startingPause = true;
    /// <summary>
    /// Incremented once for each spell or unit group that InstantiateCard places. For spells,
    /// createdListCounter stores its value at the last cast, so the difference counts the
    /// placements made since then.
    /// </summary>
    private int createdCardCounter;
    /// <summary>
    /// True from the point where ProAttack commits to an attacker until the attacker, or its
    /// escort, has been spawned. While it is set, new ProAttack runs and the defensive placements
    /// in DefendCharacterSpawn wait.
    /// </summary>
    private bool isAttackPhase;
    /// <summary>
    /// Static, so it is shared by all instances. It multiplies the elixir tick interval: 0.5 halves
    /// a 0.025 s interval to 0.0125 s and doubles the gain rate. OnInitialize resets it to 1.
    /// </summary>
    public static float LastMinModifier = 1;
    #region private fields
    /// <summary>
    /// Backing field for CanAttack, which gates ProAttack.
    /// </summary>
    private bool _canAttack;
    /// <summary>
    /// Set by FixedUpdate when elixir reaches 9.5 and cleared by ProDefense. WaitForAttack later
    /// copies it into CanAttack, and ProAttack also uses it to bypass its elixir window.
    /// </summary>
    private bool delayAttack;
    /// <summary>
    /// Instance ID of the first unit created for the latest extreme attacker. Escort spawns look
    /// the attacker up by this ID so they can place themselves relative to it.
    /// </summary>
    private int attackCharacterID;

    /// <summary>
    /// Setting this to false also re-arms attackTimer to a random 10 to 15 seconds, after which
    /// Update sets it back to true. Setting it to true leaves the timer alone.
    /// </summary>
    private bool CanAttack
    {
        get { return _canAttack; }
        set
        {
            _canAttack = value;
            if (!_canAttack)
                attackTimer = UnityEngine.Random.Range(10f, 15f);
        }
    }

    /// <summary>
    /// A one-shot flag that AttackCharacterSpawn raises before placing a non-escort attacker.
    /// InstantiateCard then records that attacker's first unit in attackCharacterID and clears the
    /// flag.
    /// </summary>
    private bool instantiateAttacker;

    /// <summary>
    /// Scratch result of the occupied-tile check for buildings. InstantiateCard resets it on every
    /// non-spell placement.
    /// </summary>
    CharacterModel buildingOnPosition = null;
    /// <summary>
    /// The same dictionary as levelController.BalansList. selectOppositionCard reads it for each
    /// card's Opponents and Likes lists.
    /// </summary>
    private Dictionary<CardName, Balance> balanceList;

    /// <summary>
    /// A running count of queued tasks, starting at 5. A card is eligible again once this count is
    /// at least 4 above its selectListCounter entry. Deck cards start at 0, so all are eligible at
    /// first, since 5 - 0 = 5. A card queued at count 5 gets the entry 6 and is eligible again at
    /// count 10.
    /// </summary>
    private int selectCardCounter = 5;
    /// <summary>
    /// Tile number of the most recently prepared placement. InstantiateCard reads it to flip the
    /// four-unit offset on tile 10.
    /// </summary>
    private int SpawnTileNum;
    private FastPool fastpool;
    #endregion

    /// <summary>
    /// For each deck card, the value of selectCardCounter just after it was last queued. It drives
    /// the four-task cooldown in every selection path.
    /// </summary>
    public Dictionary<CardName, int> selectListCounter = new Dictionary<CardName, int>();
    /// <summary>
    /// Has keys only for deck spells and holds createdCardCounter at each spell's last cast.
    /// decision_spell skips a spell until four more placements have happened.
    /// </summary>
    public Dictionary<CardName, int> createdListCounter = new Dictionary<CardName, int>();
    /// <summary>
    /// Number of times each card has been placed as units. decision_attack can rank the cards by
    /// this count.
    /// </summary>
    public Dictionary<CardName, int> SpawnedCount = new Dictionary<CardName, int>();

    #region private fields 2
    /// <summary>
    /// Names of the most recently used extreme-mode cards. After each Enqueue, a third entry is
    /// dropped at once, so at most two names stay. ProAttack and ProDefense skip any card listed
    /// here.
    /// </summary>
    private Queue<CardName> extermeOppStack = new Queue<CardName>();
    /// <summary>
    /// Names of the enabled entries in PomeloScript's attack characters, cast to CardName.
    /// ProAttack prefers deck cards from this list.
    /// </summary>
    private List<CardName> ExtermeAttackCharacters = new List<CardName>();
    private LevelController levelController;
    public DarkElixir darkElixir;
    private GameObject SpellPanel;
    /// <summary>
    /// The enemy deck. It is either the fixed Arena0 deck or the list instance held by
    /// PomeloScript.Instance.EnemyDeck.
    /// </summary>
    public List<CardModel> selectedCardList = new List<CardModel>();
    /// <summary>
    /// Pending placements. Spells go to the front and troops to the back. decision() places only
    /// the head, and only once decisionDelay has elapsed.
    /// </summary>
    private LinkedList<AITask> tasks = new LinkedList<AITask>();

    /// <summary>
    /// Offsets within a tile for two-unit cards. InstantiateCard applies them in reversed order.
    /// </summary>
    private Vector2[] TwoPositions = new Vector2[] { new Vector2(0.25f, -0.25f), new Vector2(-0.25f, 0.25f) };
    /// <summary>
    /// Offsets within a tile for three-unit cards. InstantiateCard uses them in the order 1, 0, 2.
    /// </summary>
    private Vector2[] ThreePositions = new Vector2[] { new Vector2(0.25f, 0.2f), new Vector2(-0.25f, 0.25f), new Vector2(0, -0.25f) };


    /// <summary>
    /// Bounds of the random wait that decision() starts when its queue is empty. SetDifficulty
    /// overwrites these bounds.
    /// </summary>
    private float DecisionMinDelay = 3;
    private float DecisionMaxDelay = 5;
    private int DeckCount = 8;

    /// <summary>
    /// Wait in seconds before each extreme placement. FixedUpdate decreases it only while it is at
    /// least 1, so with a fixed step of 0.02 s it goes from 1 to 0.98 once and then stays there.
    /// </summary>
    private float humanDragTimeSimulate = 1f;
    /// <summary>
    /// Seconds left before Update turns CanAttack back on. The first value is 20, and later values
    /// come from the CanAttack setter.
    /// </summary>
    private float attackTimer = 20;
    #endregion

    public List<CardModel> CardList { get { return selectedCardList; } }

    /// <summary>
    /// A record of a card name, selectCardCounter at that moment, and the card's selectListCounter
    /// entry. It is appended when a card is queued and when it is placed.
    /// </summary>
    class AiDebug
    {
        public string Name { get; set; }
        public int Counter { get; set; }
        public int CardNum { get; set; }
    }

    private List<AiDebug> AiTasks = new List<AiDebug>();
    private List<AiDebug> SpawnedCards = new List<AiDebug>();

    #region IPause

    /// <summary>
    /// These IPause members only flip the two flags that Update and FixedUpdate check. Nothing else
    /// is stopped here.
    /// </summary>
    public void Pause()
    {
        pause = true;
    }
    public void StartingPause()
    {
        startingPause = true;
    }
    public void Resume()
    {
        pause = false;
    }
    public void StartingResume()
    {
        startingPause = false;
    }
    #endregion

    protected override void OnInitialize()
    {
        elixirValue = ValueUtility.Instance.Config.GamePlayVariables.EnemyController_elixirValue;
        SetDifficulty();
        gameObject.AddComponent<PauseComponent>();
        elixirTimer = elixirIncreaseTime;

        EnemyController.LastMinModifier = 1;

        // Registers this controller on CharactersObjects so other code can reach it.
        levelController = CharactersObjects.Instance.levelController;
        CharactersObjects.Instance.enemyController = this;

        // Kept so that selectOppositionCard can read balance data without going through
        // levelController each time.
        balanceList = levelController.BalansList;
        ExtermeAttackCharacters = PomeloScript.Instance.AttackCharacters
            .Where(x => x.IsEnabled)
            .Select(x => (CardName)x.CharacterName)
            .ToList();
        SpellPanel = CharactersObjects.Instance.SpellPanel;
        darkElixir = SpellPanel.GetComponent<DarkElixir>();

        // Gets the enemy's dark elixir effects for its level. For each of Attack, Heal and
        // Defence, the first matching entry is cloned for the ENEMY side and later started by
        // OpponentDarkElixirActive.
        var DarkElixirEnemy = ValueUtility.Instance.GetDarkElixirByLevel(PomeloScript.Instance.EnemyLevel);

        darkElixir.EnemyAttack = DarkElixirEnemy.Where(d => d.EffectType == EffectType.Attack).FirstOrDefault().Clone(CharacterType.ENEMY);
        darkElixir.EnemyHeal = DarkElixirEnemy.Where(d => d.EffectType == EffectType.Heal).FirstOrDefault().Clone(CharacterType.ENEMY);
        darkElixir.EnemyDefence = DarkElixirEnemy.Where(d => d.EffectType == EffectType.Defence).FirstOrDefault().Clone(CharacterType.ENEMY);
        darkElixir.AmountEnemy = ValueUtility.Instance.Config.GamePlayVariables.EnemyController_darkElixirValue;

        // Three outcomes. In Arena0 the fixed eight-card deck below replaces whatever deck there
        // is and is written back to PomeloScript. Outside Arena0, a non-empty PomeloScript deck is
        // used as is. Outside Arena0 with no deck, selectedCardList stays empty.
        if (PomeloScript.Instance == null || PomeloScript.Instance.EnemyDeck == null || PomeloScript.Instance.EnemyDeck.Count == 0)
        {
            if (PomeloScript.Instance != null)
            {
                if (SceneManager.GetActiveScene().name == "Arena0")
                {
                    selectedCardList.Clear();
                    // Fixed Arena0 deck: goblin, spear_goblins, mini_pekka, knight, fire_ball,
                    // giant, arrows and musketeer. A Count of 3 makes InstantiateCard create three
                    // units per placement.
                    selectedCardList.Add(new CardModel
                    {
                        ElixirCost = 2,
                        Hitpoint = 80,
                        Level = 1,
                        Rarity = CardRarity.Common,
                        Target = CardTarget.Ground,
                        Type = CardType.Troop,
                        CardName = CardName.goblin,
                        Damage = 80,
                        HitSpeed = 1.1f,
                        Speed = TroopSpeed.VeryFast,
                        DeployTime = 1,
                        RangeTile = 1,
                        Flight = false,
                        Count = 3,
                        Structure = CharacterStructure.Blood,
                    });
                    selectedCardList.Add(new CardModel
                    {
                        ElixirCost = 2,
                        Hitpoint = 52,
                        Level = 1,
                        Rarity = CardRarity.Common,
                        Target = CardTarget.AirGround,
                        Type = CardType.Troop,
                        CardName = CardName.spear_goblins,
                        Damage = 24,
                        HitSpeed = 1f,
                        Speed = TroopSpeed.VeryFast,
                        DeployTime = 1,
                        RangeTile = 3,
                        Flight = false,
                        Count = 3,
                        Structure = CharacterStructure.Blood,
                        BulletName = BulletsName.pref_goblin_bullet,
                        BulletSpeed = 13
                    });
                    selectedCardList.Add(new CardModel
                    {
                        ElixirCost = 4,
                        Hitpoint = 160,
                        Level = 1,
                        Rarity = CardRarity.Common,
                        Target = CardTarget.Ground,
                        Type = CardType.Troop,
                        CardName = CardName.mini_pekka,
                        Damage = 300,
                        HitSpeed = 1.8f,
                        Speed = TroopSpeed.Fast,
                        DeployTime = 1,
                        RangeTile = 1,
                        Flight = false,
                        Structure = CharacterStructure.Blood,
                    });
                    selectedCardList.Add(new CardModel
                    {
                        ElixirCost = 3,
                        Hitpoint = 660,
                        Level = 1,
                        Rarity = CardRarity.Common,
                        Target = CardTarget.Ground,
                        Type = CardType.Troop,
                        CardName = CardName.knight,
                        Damage = 75,
                        HitSpeed = 1.1f,
                        Speed = TroopSpeed.Medium,
                        DeployTime = 1,
                        RangeTile = 1,
                        Flight = false,
                        Structure = CharacterStructure.Blood,
                    });
                    selectedCardList.Add(new CardModel
                    {
                        ElixirCost = 4,
                        Hitpoint = 340,
                        Level = 1,
                        Rarity = CardRarity.Common,
                        Target = CardTarget.AirGround,
                        Type = CardType.Spell,
                        CardName = CardName.fire_ball,
                        Damage = 200,
                        Radius = 1.5f,
                        Flight = true,
                        IsAreaDamage = true
                    });
                    selectedCardList.Add(new CardModel
                    {
                        ElixirCost = 5,
                        Hitpoint = 2000,
                        Level = 1,
                        Rarity = CardRarity.Common,
                        Target = CardTarget.Building,
                        Type = CardType.Troop,
                        CardName = CardName.giant,
                        Damage = 126,
                        HitSpeed = 1.5f,
                        Speed = TroopSpeed.Slow,
                        DeployTime = 1,
                        RangeTile = 1,
                        Flight = false,
                        Structure = CharacterStructure.Blood,
                    });
                    selectedCardList.Add(new CardModel
                    {
                        ElixirCost = 4,
                        Hitpoint = 340,
                        Level = 1,
                        Rarity = CardRarity.Common,
                        Target = CardTarget.AirGround,
                        Type = CardType.Spell,
                        CardName = CardName.arrows,
                        Damage = 150,
                        Radius = 2.0f,
                        Flight = true,
                        IsAreaDamage = true
                    });
                    selectedCardList.Add(new CardModel
                    {
                        ElixirCost = 4,
                        Hitpoint = 340,
                        Level = 1,
                        Rarity = CardRarity.Common,
                        Target = CardTarget.AirGround,
                        Type = CardType.Troop,
                        CardName = CardName.musketeer,
                        Damage = 100,
                        HitSpeed = 1.1f,
                        Speed = TroopSpeed.Medium,
                        DeployTime = 1,
                        RangeTile = 4,
                        Flight = false,
                        Structure = CharacterStructure.Blood,
                        BulletName = BulletsName.pref_musketeer_bullet,
                        BulletSpeed = 13
                    });
                    // Stores the same list instance, so PomeloScript and this controller share one
                    // deck.
                    PomeloScript.Instance.EnemyDeck = selectedCardList;
                }

            }
        }
        else
        {
            // Builds the same eight cards as the branch above, so Arena0 always fights with this
            // deck, even when PomeloScript supplies one.
            if (SceneManager.GetActiveScene().name == "Arena0")
            {
                selectedCardList.Clear();
                selectedCardList.Add(new CardModel
                {
                    ElixirCost = 2,
                    Hitpoint = 80,
                    Level = 1,
                    Rarity = CardRarity.Common,
                    Target = CardTarget.Ground,
                    Type = CardType.Troop,
                    CardName = CardName.goblin,
                    Damage = 80,
                    HitSpeed = 1.1f,
                    Speed = TroopSpeed.VeryFast,
                    DeployTime = 1,
                    RangeTile = 1,
                    Flight = false,
                    Count = 3,
                    Structure = CharacterStructure.Blood,
                });
                selectedCardList.Add(new CardModel
                {
                    ElixirCost = 2,
                    Hitpoint = 52,
                    Level = 1,
                    Rarity = CardRarity.Common,
                    Target = CardTarget.AirGround,
                    Type = CardType.Troop,
                    CardName = CardName.spear_goblins,
                    Damage = 24,
                    HitSpeed = 1f,
                    Speed = TroopSpeed.VeryFast,
                    DeployTime = 1,
                    RangeTile = 3,
                    Flight = false,
                    Count = 3,
                    Structure = CharacterStructure.Blood,
                    BulletName = BulletsName.pref_goblin_bullet,
                    BulletSpeed = 13
                });
                selectedCardList.Add(new CardModel
                {
                    ElixirCost = 4,
                    Hitpoint = 160,
                    Level = 1,
                    Rarity = CardRarity.Common,
                    Target = CardTarget.Ground,
                    Type = CardType.Troop,
                    CardName = CardName.mini_pekka,
                    Damage = 300,
                    HitSpeed = 1.8f,
                    Speed = TroopSpeed.Fast,
                    DeployTime = 1,
                    RangeTile = 1,
                    Flight = false,
                    Structure = CharacterStructure.Blood,
                });
                selectedCardList.Add(new CardModel
                {
                    ElixirCost = 3,
                    Hitpoint = 660,
                    Level = 1,
                    Rarity = CardRarity.Common,
                    Target = CardTarget.Ground,
                    Type = CardType.Troop,
                    CardName = CardName.knight,
                    Damage = 75,
                    HitSpeed = 1.1f,
                    Speed = TroopSpeed.Medium,
                    DeployTime = 1,
                    RangeTile = 1,
                    Flight = false,
                    Structure = CharacterStructure.Blood,
                });
                selectedCardList.Add(new CardModel
                {
                    ElixirCost = 4,
                    Hitpoint = 340,
                    Level = 1,
                    Rarity = CardRarity.Common,
                    Target = CardTarget.AirGround,
                    Type = CardType.Spell,
                    CardName = CardName.fire_ball,
                    Damage = 200,
                    Radius = 1.5f,
                    Flight = true,
                    IsAreaDamage = true
                });
                selectedCardList.Add(new CardModel
                {
                    ElixirCost = 5,
                    Hitpoint = 2000,
                    Level = 1,
                    Rarity = CardRarity.Common,
                    Target = CardTarget.Building,
                    Type = CardType.Troop,
                    CardName = CardName.giant,
                    Damage = 126,
                    HitSpeed = 1.5f,
                    Speed = TroopSpeed.Slow,
                    DeployTime = 1,
                    RangeTile = 1,
                    Flight = false,
                    Structure = CharacterStructure.Blood,
                });
                selectedCardList.Add(new CardModel
                {
                    ElixirCost = 4,
                    Hitpoint = 340,
                    Level = 1,
                    Rarity = CardRarity.Common,
                    Target = CardTarget.AirGround,
                    Type = CardType.Spell,
                    CardName = CardName.arrows,
                    Damage = 150,
                    Radius = 2.0f,
                    Flight = true,
                    IsAreaDamage = true
                });
                selectedCardList.Add(new CardModel
                {
                    ElixirCost = 4,
                    Hitpoint = 340,
                    Level = 1,
                    Rarity = CardRarity.Common,
                    Target = CardTarget.AirGround,
                    Type = CardType.Troop,
                    CardName = CardName.musketeer,
                    Damage = 100,
                    HitSpeed = 1.1f,
                    Speed = TroopSpeed.Medium,
                    DeployTime = 1,
                    RangeTile = 4,
                    Flight = false,
                    Structure = CharacterStructure.Blood,
                    BulletName = BulletsName.pref_musketeer_bullet,
                    BulletSpeed = 13
                });
                PomeloScript.Instance.EnemyDeck = selectedCardList;
            }
            else
            {
                // List assignment copies the reference, so this controller reads the list that
                // PomeloScript owns.
                selectedCardList = PomeloScript.Instance.EnemyDeck;
            }

        }

        // Only the activation pass uses the battle cards. The counters below cover
        // selectedCardList alone.
        List<CardModel> deck = new List<CardModel>();
        deck.AddRange(selectedCardList);
        deck.AddRange(ValueUtility.Instance.BattleCards());

        StartCoroutine(ActiveDeckCharacters(deck));

        #region counters

        // Creates a zero entry for each deck card so that later lookups by indexer in the
        // selection code find a key. Spells also get a createdListCounter entry, which
        // decision_spell reads.
        foreach (var card in selectedCardList)
        {
            if (card == null)
                continue;
            selectListCounter[card.CardName] = 0;
            SpawnedCount[card.CardName] = 0;
            if (card.Type == CardType.Spell)
            {
                createdListCounter[card.CardName] = 0;
            }
        }

        // Logs an error for decks with fewer than eight cards, but play still goes on with the
        // smaller deck.
        if (selectedCardList.Count < 8)
            UnityEngine.Debug.LogError("Deck count is: " + selectedCardList.Count);

        #endregion

        AiChatManager.Instance.GameStartChat();

    }

    /// <summary>
    /// Turns on the pooled character object for each non-spell card, one card every 0.13 seconds,
    /// so ten cards take about 1.3 s. Spells are skipped.
    /// </summary>
    IEnumerator ActiveDeckCharacters(List<CardModel> deck)
    {
        foreach (var card in deck)
        {
            if (card == null)
                continue;
            var character = CharactersObjects.Instance.GetCharacter(card.CardName);
            if (!character.activeSelf && card.Type != CardType.Spell)
                character.SetActive(true);
            yield return new WaitForSeconds(0.13f);
        }
    }

    /// <summary>
    /// Maps the scene to a difficulty level. Arena k gives 2k - 1, or 2k when the player's LastWins
    /// is above 4, so Arena3 with 5 wins gives 6. Arena0 and any other scene give 0, and Arena0
    /// also turns extreme mode off. If no config entry has that level, the field defaults stay.
    /// </summary>
    void SetDifficulty()
    {
        int Difficulty = 0;
        switch (SceneManager.GetActiveScene().name)
        {
            case "Arena0":
                Difficulty = 0;
                PomeloScript.Instance.isExtremeActive = false;
                break;
            case "Arena1":
                if (ValueUtility.Instance.GetPlayer.LastWins > 4)
                    Difficulty = 2;
                else
                    Difficulty = 1;
                break;
            case "Arena2":
                if (ValueUtility.Instance.GetPlayer.LastWins > 4)
                    Difficulty = 4;
                else
                    Difficulty = 3;
                break;
            case "Arena3":
                if (ValueUtility.Instance.GetPlayer.LastWins > 4)
                    Difficulty = 6;
                else
                    Difficulty = 5;
                break;
            case "Arena4":
                if (ValueUtility.Instance.GetPlayer.LastWins > 4)
                    Difficulty = 8;
                else
                    Difficulty = 7;
                break;
            case "Arena5":
                if (ValueUtility.Instance.GetPlayer.LastWins > 4)
                    Difficulty = 10;
                else
                    Difficulty = 9;
                break;
            case "Arena6":
                if (ValueUtility.Instance.GetPlayer.LastWins > 4)
                    Difficulty = 12;
                else
                    Difficulty = 11;
                break;
        }
        AIDifficultyLevelModel difficultyModel = ValueUtility.Instance.Config.GamePlayVariables.AIDifficultyLevels.Where(d => d.DifficultyLevel == Difficulty).FirstOrDefault();
        if (difficultyModel != null)
        {
            elixirIncreaseTime = difficultyModel.EnemyController_elixirIncreaseTime;
            darkElixirIncreaseTime = difficultyModel.EnemyController_darkElixirIncreaseTime;
            // Sets each timer to one tick interval. OnInitialize then overwrites elixirTimer with
            // the full elixirIncreaseTime.
            darkElixirTimer = darkElixirIncreaseTime / 100;
            elixirTimer = elixirIncreaseTime / 100;
            DecisionMinDelay = difficultyModel.EnemyController_DecisionMinDelay;
            DecisionMaxDelay = difficultyModel.EnemyController_DecisionMaxDelay;
            DeckCount = difficultyModel.EnemyController_DeckCount;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// After 5 to 10 seconds, CanAttack takes the current delayAttack value. If ProDefense cleared
    /// delayAttack during the wait, CanAttack becomes false, which starts another 10 to 15 second
    /// timer.
    /// </summary>
    IEnumerator WaitForAttack()
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(5f, 10f));
        CanAttack = delayAttack;
    }

    /// <summary>
    /// Elixir builds only while the game is not paused and the AI is active, or when PomeloScript
    /// is missing. Each fixed step can add at most one 0.01 tick per resource.
    /// </summary>
    private void FixedUpdate()
    {
        if (!pause)
        {
            if (PomeloScript.Instance == null || PomeloScript.Instance.IsAIActive)
            {
                if (humanDragTimeSimulate >= 1)
                    humanDragTimeSimulate -= UnityEngine.Time.fixedDeltaTime;
                ElixirIncrease();
                // Starts the delayed attack permission once elixir nearly reaches the cap of 10.
                // delayAttack stops it from starting again until ProDefense clears the flag.
                if (elixirValue >= 9.5 && !delayAttack)
                {
                    delayAttack = true;
                    StartCoroutine(WaitForAttack());
                }
                DarkElixirIncrease();
            }
        }
    }
    /// <summary>
    /// Both pause flags must be off for decisions. The attackTimer countdown below runs even while
    /// paused.
    /// </summary>
    void Update()
    {
        if (!pause && !startingPause)
        {
            if (PomeloScript.Instance == null || PomeloScript.Instance.IsAIActive)
            {
                // Extreme mode starts a new ProAttack coroutine every frame. Each one waits 0.2 s
                // and then exits unless no attack is in progress and CanAttack is true.
                if (PomeloScript.Instance.isExtremeActive)
                {
                    StartCoroutine(ProAttack());
                }
                else
                {
                    decision();
                }
                // Dark elixir checks run in both modes, on every frame the AI acts.
                decision_special();
            }
        }
        // The timer keeps falling every frame. Once it reaches zero while CanAttack is false,
        // attacks are allowed again.
        if ((attackTimer -= Time.deltaTime) <= 0 && !CanAttack)
        {
            CanAttack = true;
        }
    }

    /// <summary>
    /// Called from FixedUpdate, where Unity's Time.deltaTime gives the fixed step. With
    /// elixirIncreaseTime 2.5 and LastMinModifier 1, the next tick is due after 0.025 s.
    /// </summary>
    private void ElixirIncrease()
    {
        if ((elixirTimer -= Time.deltaTime) <= 0)
        {
            elixirValue += 0.01f;
            changeEnemyElixirValue();
            elixirTimer = elixirIncreaseTime * EnemyController.LastMinModifier / 100;
        }
    }

    /// <summary>
    /// Adds 0.01 to the dark elixir each interval. It has no cap and sends no message.
    /// </summary>
    private void DarkElixirIncrease()
    {
        if ((darkElixirTimer -= Time.deltaTime) <= 0)
        {
            darkElixir.AmountEnemy += 0.01f;
            darkElixirTimer = darkElixirIncreaseTime / 100;
        }
    }

    /// <summary>
    /// Clamps elixirValue to the range 0 to 10, then broadcasts the clamped value in an
    /// EnemyChangeElixirMessage. It is called after every gain and every spend.
    /// </summary>
    private void changeEnemyElixirValue()
    {
        if (elixirValue > 10)
        {
            elixirValue = 10;
        }
        else if (elixirValue < 0)
        {
            elixirValue = 0;
        }
        CodeControl.Message.Send<EnemyChangeElixirMessage>(new EnemyChangeElixirMessage() { Value = elixirValue });
    }

    /// <summary>
    /// Picks uniformly from the list. The integer Random.Range excludes its upper bound, so the
    /// index runs from 0 to Count - 1. An empty list gives null.
    /// </summary>
    public CardModel randomCard(List<CardModel> cardList)
    {
        if (cardList.Count <= 0)
        {
            return null;
        }
        int cardID = UnityEngine.Random.Range(0, cardList.Count);
        return cardList[cardID];
    }

    /// <summary>
    /// An extreme attack: pick an attacker and an optional escort, wait until the combined elixir
    /// cost is affordable, then spawn both through AttackCharacterSpawn. Each way of giving up
    /// clears isAttackPhase and sets CanAttack false, so there is no retry for 10 to 15 seconds.
    /// </summary>
    IEnumerator ProAttack()
    {
        yield return new WaitForSeconds(0.2f);

        if (isAttackPhase || !CanAttack)
            yield break;

        // Reads levelController.elixirValue, not this controller's elixir. Unless delayAttack is
        // set, the attack goes on only when that value is below 3 or at least 9.9. A value of 5
        // with delayAttack false exits here.
        if (CharactersObjects.Instance.levelController.elixirValue >= 3 && CharactersObjects.Instance.levelController.elixirValue < 9.9f && !delayAttack)
            yield break;

        UnityEngine.Debug.LogWarning("Attack is Started");

        isAttackPhase = true;
        List<CardModel> charModels = null;
        // Takes enabled attack characters from the deck that are not among the two most recent
        // cards. The whole non-recent deck is used instead only when own elixir is at least 9.
        // Below 9, an empty list reaches the null check after the random pick.
        charModels = selectedCardList.Where(x => ExtermeAttackCharacters.Contains(x.CardName) && !extermeOppStack.Contains(x.CardName)).ToList();
        if (charModels == null || charModels.Count == 0)
        {
            if (elixirValue >= 9)
            {
                charModels = selectedCardList.Where(x => !extermeOppStack.Contains(x.CardName)).ToList();
                if (charModels == null || charModels.Count == 0)
                {
                    isAttackPhase = false;
                    CanAttack = false;
                    UnityEngine.Debug.LogWarning("Attack Stopped (charModels is null)");
                    yield break;
                }
            }
        }

        // Ordering by fresh Guids shuffles the list, so the first element is a random pick.
        var attackChar = charModels.OrderBy(x => Guid.NewGuid()).FirstOrDefault();
        if (attackChar == null)
        {
            isAttackPhase = false;
            CanAttack = false;
            UnityEngine.Debug.LogWarning("Attack Stopped (attackChar is null)");
            yield break;
        }

        // The attack config is matched by the integer value of the card name.
        var attack = PomeloScript.Instance.AttackCharacters.FirstOrDefault(x => x.CharacterName == (int)attackChar.CardName);

        if (attack == null)
        {
            isAttackPhase = false;
            CanAttack = false;
            UnityEngine.Debug.LogWarning("Attack Stopped (attack is null)");
            yield break;
        }

        // A random tile from the configured list. No list, or an empty one, gives 0, and the
        // attack is then abandoned.
        int spTile = attack.Tiles == null ? 0 : attack.Tiles.OrderBy(x => Guid.NewGuid()).FirstOrDefault();
        if (spTile == 0)
        {
            isAttackPhase = false;
            CanAttack = false;
            UnityEngine.Debug.LogWarning("Attack Stopped (spTile is 0)");
            yield break;
        }

        int elixirCost = attackChar.ElixirCost;
        CardModel escortModel = null;
        float escortDelay = 0;
        int escortTile = 0;
        // The integer Random.Range excludes 4, so the attack row is 1, 2 or 3.
        int attackTile = UnityEngine.Random.Range(1, 4);

        // When the attack config lists escorts, a random non-recent deck card from those escorts
        // joins the attack. Its cost is added to the total. A random spawn delay is drawn, along
        // with a tile offset between MinSpawnTile and MaxSpawnTile inclusive, hence the + 1. The
        // offset is added to the attacker's tile later.
        if (attack.Escorts != null && attack.Escorts.Count > 0)
        {

            var charEscortModels = selectedCardList.Where(x => !extermeOppStack.Contains(x.CardName) && attack.Escorts.Any(t => t.EscortCharacter == (int)x.CardName)).ToList();
            if (charEscortModels.Count > 0)
            {
                var charEscort = charEscortModels.OrderBy(x => Guid.NewGuid()).FirstOrDefault();
                if (charEscort != null)
                {
                    UnityEngine.Debug.LogWarning("Escort Isn't Null");
                    var escort = attack.Escorts.FirstOrDefault(x => x.EscortCharacter == (int)charEscort.CardName);
                    elixirCost += charEscort.ElixirCost;
                    escortModel = charEscort;
                    escortDelay = UnityEngine.Random.Range(escort.MinSpawnDelay, escort.MaxSpawnDelay);
                    escortTile = UnityEngine.Random.Range(escort.MinSpawnTile, escort.MaxSpawnTile + 1);
                }
            }
        }

        UnityEngine.Debug.Log("Attack Started");

        // Elixir never goes above 10, so a higher total could never be met. An attacker costing 5
        // with an escort costing 6 waits for 10, not 11.
        elixirCost = elixirCost >= 10 ? 10 : elixirCost;
        UnityEngine.Debug.Log(elixirCost);

        // Checks once per frame until the enemy's own elixir covers the pair, so the escort is
        // affordable without a long gap after the attacker is placed.
        while (true)
        {
            if (elixirCost <= elixirValue)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        UnityEngine.Debug.Log("Attacker: " + attackChar.CardName);
        // Records the attacker and keeps only the last two names, so the next extreme choice
        // avoids it.
        extermeOppStack.Enqueue(attackChar.CardName);
        if (extermeOppStack.Count == 3)
        {
            extermeOppStack.Dequeue();
        }
        attackStopwatch = Stopwatch.StartNew();
        // The attacker spawns without delay on the configured tile, in the random row.
        StartCoroutine(AttackCharacterSpawn(attackChar, 0, attackTile, spTile, false));
        if (escortModel != null)
        {

            UnityEngine.Debug.Log("Escort: " + escortModel.CardName + " Time: " + escortDelay + " Tile: " + escortTile);
            extermeOppStack.Enqueue(escortModel.CardName);
            if (extermeOppStack.Count == 3)
            {
                extermeOppStack.Dequeue();
            }
            // The escort follows after its delay, in the attacker's row, at an offset from the
            // attacker's position at that time. Without an escort the phase ends here, and
            // CanAttack false starts the 10 to 15 second pause.
            StartCoroutine(AttackCharacterSpawn(escortModel, escortDelay, attackTile, escortTile, true));
        }
        else
        {
            UnityEngine.Debug.Log("Attack Stopped");
            isAttackPhase = false;
            CanAttack = false;
        }

        yield break;
    }

    /// <summary>
    /// Answers a threatening player character. First, a random non-recent deck card listed against
    /// it in OppDictionary is used. Otherwise the closest match by hitpoints and damage is used,
    /// with building-targeting cards left out. Nothing is chosen for non-troop threats or for cards
    /// that have no OppDictionary entry.
    /// </summary>
    public void ProDefense(CharacterModel character)
    {
        // Clearing these flags cancels any pending attack permission. Setting CanAttack false also
        // re-arms attackTimer.
        delayAttack = false;
        CanAttack = false;
        List<int> oppList = null;

        if (PomeloScript.Instance.OppDictionary.TryGetValue((int)character.Card.Model.CardName, out oppList) && oppList != null)
        {
            CardModel charModel = null;
            charModel = selectedCardList.OrderBy(t => Guid.NewGuid()).FirstOrDefault(t => oppList.Any(c => c == (int)t.CardName) && !extermeOppStack.Contains(t.CardName));

            if (charModel != null)
            {
                charModel = charModel.Clone();
                StartCoroutine(DefendCharacterSpawn(charModel, character));
            }
            else
            {
                UnityEngine.Debug.Log("Not Extreme Defend");
                // Ranks by |hitpoint difference| + |damage difference|, then by cost. Against a
                // threat with 660 hitpoints and 75 damage, the knight scores 0 and comes first.
                List<CardModel> cardList = selectedCardList.OrderBy(x => Mathf.Abs(x.Hitpoint - character.Card.Model.Hitpoint)
                + Mathf.Abs(x.Damage - character.Card.Model.Damage)).ThenBy(x => x.ElixirCost)
                .Where(x => !extermeOppStack.Contains(x.CardName) && !(x.Target == CardTarget.Building)).ToList();

                if (character.Card.Model.Type == CardType.Troop)
                {
                    // Flying threats can only be answered by AirGround cards. Ground threats take
                    // the best-ranked card.
                    if (character.Card.Model.Flight)
                    {
                        charModel = cardList.FirstOrDefault(x => x.Target == CardTarget.AirGround);
                        if (charModel != null)
                        {
                            charModel = charModel.Clone();
                            StartCoroutine(DefendCharacterSpawn(charModel, character));
                        }
                    }
                    else
                    {
                        charModel = cardList.FirstOrDefault();
                        if (charModel != null)
                        {
                            charModel = charModel.Clone();
                            StartCoroutine(DefendCharacterSpawn(charModel, character));
                        }
                    }
                }
                // When no defender was chosen, attacks are allowed again at once instead of
                // waiting out the timer.
                if (charModel == null)
                {
                    CanAttack = true;
                }
            }
        }
    }

    /// <summary>
    /// Waits for the delay, then checks each frame until the card is affordable. It places the card
    /// after humanDragTimeSimulate, and exits without placing if the game is paused when the card
    /// becomes affordable.
    /// </summary>
    private IEnumerator AttackCharacterSpawn(CardModel charModel, float spawnDelay, int tileRow, int tileNum, bool isEscort = false)
    {
        yield return new WaitForSeconds(spawnDelay);

        if (isEscort)
        {
            attackStopwatch.Stop();
            // ElapsedMilliseconds / 1000 is integer division, so the log shows whole seconds.
            UnityEngine.Debug.Log(" Time:(" + attackStopwatch.ElapsedMilliseconds / 1000 + ")");
        }

        while (true)
        {
            if (charModel.ElixirCost <= elixirValue)
            {
                if (pause)
                {
                    yield break;
                }
                CharacterModel newCharacterModel = new CharacterModel();
                if (isEscort)
                {
                    CharacterModel attacker = null;
                    // The escort is placed relative to the attacker's current tile. For example,
                    // an attacker on tile 3 with an offset of 2 gives 5, which non-miner troops
                    // then raise to 6. Totals above 10 are capped at 10. If the attacker no longer
                    // exists, the attack phase ends without an escort.
                    if (CharactersList.characters.TryGetValue(attackCharacterID, out attacker) && attacker != null)
                    {
                        tileNum = attacker.CurrentTile + tileNum;
                        tileNum = tileNum >= 10 ? 10 : tileNum;
                        if (charModel.CardName != CardName.miner && charModel.Type != CardType.Spell && tileNum <= 5)
                            tileNum = 6;
                    }
                    else
                    {
                        isAttackPhase = false;
                        yield break;
                    }
                }

                GameObject tile = TilesObjects.Instance.GetTile(tileRow, tileNum);

                newCharacterModel.Position = CharactersController.getPositionOnTile(tile);
                newCharacterModel.Tile = tile;

                newCharacterModel.CurrentTile = tileNum;
                newCharacterModel.CurrentTileRow = tileRow;

                SpawnTileNum = tileNum;

                newCharacterModel.Card = new CodeControl.ModelRef<CardModel>(charModel);
                newCharacterModel.CharacterType = CharacterType.ENEMY;
                // Tile 0 of a row is used as the object that stands for the whole row.
                newCharacterModel.TileRow = TilesObjects.Instance.GetTile(tileRow, 0);
                yield return new WaitForSeconds(humanDragTimeSimulate);
                if (isEscort)
                {
                    InstantiateCard(newCharacterModel);
                    UnityEngine.Debug.Log("Attack Stopped");
                    isAttackPhase = false;
                }
                else
                {
                    // Raised just before placement so InstantiateCard stores this attacker's
                    // instance ID for the escort to find.
                    instantiateAttacker = true;
                    InstantiateCard(newCharacterModel);
                }

                yield break;

            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Waits until the threat reaches the danger zone, which is tile 4 for mortar and xbow and tile
    /// 6 otherwise. It then also waits for no attack phase and enough elixir, and places the
    /// defender near the threat. It gives up if the threat dies.
    /// </summary>
    private IEnumerator DefendCharacterSpawn(CardModel charModel, CharacterModel targetCharacter)
    {

        int dangerZone = targetCharacter.Card.Model.CardName == CardName.mortar || targetCharacter.Card.Model.CardName == CardName.xbow ? 4 : 6;
        while (true)
        {
            if (targetCharacter.CurrentTile >= dangerZone)
            {
                if (!isAttackPhase)
                {
                    UnityEngine.Debug.Log("Ready For Defend");
                    if (charModel.ElixirCost <= elixirValue)
                    {
                        UnityEngine.Debug.Log("Defend Elixir Ready");
                        if (pause)
                        {
                            yield break;
                        }

                        // If the chosen card became one of the two most recent while this
                        // coroutine waited, ProDefense picks again and this run ends.
                        if (extermeOppStack.Contains(charModel.CardName))
                        {
                            UnityEngine.Debug.Log("Defend New Decision");
                            ProDefense(targetCharacter);
                            yield break;
                        }

                        CharacterModel newCharacterModel = new CharacterModel();
                        // Range is capped at 5 tiles, and melee range 1 is widened to 2.
                        int range = charModel.RangeTile > 5 ? 5 : charModel.RangeTile;
                        if (range == 1)
                            range = 2;
                        int tileNum = 0;
                        // Buildings go on tile 9 or 10. Troops go between the threat's tile (plus
                        // 2 for prince and dark_prince) and the threat's tile plus range,
                        // inclusive. A knight against a threat on tile 7 gets tile 7, 8 or 9. A
                        // prince against a threat on tile 9 would start at 11, so the extra 2 is
                        // dropped.
                        if (charModel.Type == CardType.Building)
                        {
                            tileNum = UnityEngine.Random.Range(9, 11);
                        }
                        else if (charModel.Type == CardType.Troop)
                        {
                            int lower = 0;
                            if (charModel.CardName == CardName.prince || charModel.CardName == CardName.dark_prince)
                            {
                                lower = 2;
                                if (targetCharacter.CurrentTile + lower > 10)
                                {
                                    lower = 0;
                                }
                            }
                            tileNum = UnityEngine.Random.Range(targetCharacter.CurrentTile + lower, targetCharacter.CurrentTile + range + 1);

                            if (charModel.CardName != CardName.miner && tileNum <= 5)
                                tileNum = 6;
                        }
                        else
                        {
                            // && binds tighter than ||. A standing target alone qualifies, and an
                            // idle target qualifies only when it is slower than Medium. Spells hit
                            // the target's tile, or one tile ahead of a moving target.
                            if (targetCharacter.AnimationState == AnimState.Stand || targetCharacter.AnimationState == AnimState.Idle
                                && targetCharacter.Card.Model.Speed < TroopSpeed.Medium)
                                tileNum = targetCharacter.CurrentTile;
                            else
                                tileNum = targetCharacter.CurrentTile == 10 ? 10 : targetCharacter.CurrentTile + 1;
                        }

                        if (tileNum > 10)
                            tileNum = 10;

                        GameObject tile = TilesObjects.Instance.GetTile(targetCharacter.CurrentTileRow, tileNum);

                        newCharacterModel.Position = CharactersController.getPositionOnTile(tile);
                        newCharacterModel.Tile = tile;

                        newCharacterModel.CurrentTile = tileNum;
                        newCharacterModel.CurrentTileRow = targetCharacter.CurrentTileRow;

                        SpawnTileNum = tileNum;

                        newCharacterModel.Card = new CodeControl.ModelRef<CardModel>(charModel);
                        newCharacterModel.CharacterType = CharacterType.ENEMY;
                        newCharacterModel.TileRow = targetCharacter.TileRow;

                        // Checked after the model is built and before committing, so a target that
                        // has died does not cost the defense.
                        if (targetCharacter == null || targetCharacter.CurrentHitPoint <= 0)
                        {
                            yield break;
                        }
                        // Committing blocks attacks for 10 to 15 seconds and records the card as
                        // recently used.
                        CanAttack = false;
                        extermeOppStack.Enqueue(charModel.CardName);
                        if (extermeOppStack.Count == 3)
                        {
                            extermeOppStack.Dequeue();
                        }
                        yield return new WaitForSeconds(humanDragTimeSimulate);
                        InstantiateCard(newCharacterModel);
                        yield break;
                    }
                }
            }
            if (targetCharacter == null || targetCharacter.CurrentHitPoint <= 0)
            {
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    private float decisionDelay = 0;

    private bool debug = false;

    /// <summary>
    /// Places the head of the queue once decisionDelay has run out. The task's own delay then
    /// counts down before the next placement. With an empty queue, a new wait between
    /// DecisionMinDelay and DecisionMaxDelay starts. The board is analyzed on the frame that wait
    /// reaches zero.
    /// </summary>
    void decision()
    {
        if (tasks.Count() > 0 && decisionDelay <= 0)
        {
            var task = tasks.First.Value;
            if (InstantiateCard(task.Character))
            {
                tasks.RemoveFirst();
                decisionDelay = task.Delay;
            }
        }
        else if (decisionDelay <= 0)
        {
            decisionDelay = UnityEngine.Random.Range(DecisionMinDelay, DecisionMaxDelay);
        }
        if ((decisionDelay -= Time.deltaTime) <= 0)
        {

            // Adds up the Danger of each started non-spell character in each of the three rows.
            // Player characters go under "friend" and enemy characters under "enemy".
            // CurrentTileRow runs from 1 to 3, which is why 1 is subtracted for the index.
            float[] tileRowDanger = new float[3];  //per tile row
            float[] enemyTileRowDanger = new float[3];  //per tile row
            List<Dictionary<string, List<CharacterModel>>> characterListDic = new List<Dictionary<string, List<CharacterModel>>>();
            characterListDic.Add(new Dictionary<string, List<CharacterModel>>());
            characterListDic.Add(new Dictionary<string, List<CharacterModel>>());
            characterListDic.Add(new Dictionary<string, List<CharacterModel>>());
            characterListDic[0].Add("enemy", new List<CharacterModel>());
            characterListDic[0].Add("friend", new List<CharacterModel>());
            characterListDic[1].Add("enemy", new List<CharacterModel>());
            characterListDic[1].Add("friend", new List<CharacterModel>());
            characterListDic[2].Add("enemy", new List<CharacterModel>());
            characterListDic[2].Add("friend", new List<CharacterModel>());

            List<CharacterModel> characterModels = CharactersList.GetList().Where(t => t.Card.Model.Type != CardType.Spell).ToList();
            foreach (CharacterModel character in characterModels)
            {
                if (character.Start)
                {
                    int rowIndex = character.CurrentTileRow - 1;
                    if (character.CharacterType == CharacterType.Player)
                    {
                        characterListDic[rowIndex]["friend"].Add(character);
                        tileRowDanger[rowIndex] += character.Danger;
                    }
                    else
                    {
                        characterListDic[rowIndex]["enemy"].Add(character);
                        enemyTileRowDanger[rowIndex] += character.Danger;
                    }
                    // With debug set, the running sums are written to the row's TextMesh children.
                    // The one named "Danger" shows the player sum, and the others show the enemy
                    // sum.
                    if (debug)
                    {
                        GameObject tileR = TilesObjects.Instance.GetTile(rowIndex + 1, 0);
                        TextMesh[] texts = tileR.GetComponentsInChildren<TextMesh>();
                        foreach (TextMesh txt in texts)
                        {
                            if (txt.name == "Danger")
                            {
                                txt.text = ((int)tileRowDanger[rowIndex]).ToString();
                            }
                            else
                            {
                                txt.text = ((int)enemyTileRowDanger[rowIndex]).ToString();
                            }
                        }
                    }

                }
            }

            // Defends the row where player danger beats enemy danger by more than 1000 and is
            // highest. A row at 2500 against 1200 qualifies, since 2500 > 2200. A row at 1800
            // against 900 does not, since 1800 < 1900. With no such row, the AI attacks. Spells
            // are considered every cycle.
            int tileRowNumber = 0;
            float maxDanger = 0;
            int maxDangerRow = -1;
            characterListDic.ForEach(dic =>
            {
                if (tileRowDanger[tileRowNumber] > enemyTileRowDanger[tileRowNumber] + 1000 && tileRowDanger[tileRowNumber] > maxDanger)
                {
                    maxDanger = tileRowDanger[tileRowNumber];
                    maxDangerRow = tileRowNumber;
                }
                tileRowNumber++;
            });
            if (maxDangerRow >= 0)
            {
                decision_defense(characterListDic[maxDangerRow]["friend"]);
            }
            else
            {
                decision_attack();
            }
            decision_spell();

        }

    }

    /// <summary>
    /// Called every frame, so each effect call repeats on every frame its scene count stays above
    /// the configured threshold.
    /// </summary>
    void decision_special()
    {
        if (SceneModel.GetDamagedCount() > ValueUtility.Instance.Config.GamePlayVariables.EnemyController_DamagedCount)
        {
            OpponentDarkElixirActive(EffectType.Heal);
        }
        if (SceneModel.GetLowSpeedCount() > ValueUtility.Instance.Config.GamePlayVariables.EnemyController_LowSpeedCount)
        {
            OpponentDarkElixirActive(EffectType.Attack);
        }
        if (SceneModel.GetHighestCount() > ValueUtility.Instance.Config.GamePlayVariables.EnemyController_HighestCount)
        {
            OpponentDarkElixirActive(EffectType.Defence);
        }
    }

    /// <summary>
    /// Dangerous tiles are encoded as row * 100 + tile, so 307 means row 3, tile 7. Values below
    /// 100 mean there is none. A spell is skipped until four placements have followed its last
    /// cast. spellModel is not reset between searches, so a later search that finds nothing passes
    /// the earlier pick again.
    /// </summary>
    void decision_spell()
    {

        CardModel spellModel = null;
        if (SceneModel.MostDangerousTile >= 100)
        {
            int TileRow = SceneModel.MostDangerousTile / 100;
            int TileNum = SceneModel.MostDangerousTile % 100;
            // Fire_ball, arrows or poison go where the danger meets low health. Lightning or
            // rocket go where it meets high health. Freeze is tried on any dangerous tile.
            if (SceneModel.MostDangerousTile == SceneModel.LowHealthTile)
            {

                foreach (var card in selectedCardList)
                {
                    if (card.Type == CardType.Spell)
                    {
                        if (card.CardName == CardName.fire_ball || card.CardName == CardName.arrows
                            || card.CardName == CardName.poison)
                        {
                            if (elixirValue >= card.ElixirCost)
                            {
                                if (selectListCounter.ContainsKey(card.CardName) && (createdCardCounter - createdListCounter[card.CardName]) < 4)
                                    continue;
                                spellModel = card;
                                break;
                            }
                        }
                    }
                }
                CreateSpell(spellModel, TileRow, TileNum);
            }
            else if (SceneModel.MostDangerousTile == SceneModel.HighHealthTile)
            {

                foreach (var card in selectedCardList)
                {
                    if (card.Type == CardType.Spell)
                    {
                        if (card.CardName == CardName.lightning || card.CardName == CardName.rocket)
                        {
                            if (elixirValue >= card.ElixirCost)
                            {
                                if (selectListCounter.ContainsKey(card.CardName) && (createdCardCounter - createdListCounter[card.CardName]) < 4)
                                    continue;
                                spellModel = card;
                                break;
                            }
                        }
                    }
                }
                CreateSpell(spellModel, TileRow, TileNum);
            }
            foreach (var card in selectedCardList)
            {
                if (card.Type == CardType.Spell && card.CardName == CardName.freeze)
                {
                    if (elixirValue >= card.ElixirCost)
                    {
                        if (selectListCounter.ContainsKey(card.CardName) && (createdCardCounter - createdListCounter[card.CardName]) < 4)
                            continue;
                        spellModel = card;
                        break;
                    }
                }
            }
            CreateSpell(spellModel, TileRow, TileNum);
        }
        // Rage targets the enemy's own most dangerous tile.
        if (SceneModel.EnemyMostDangerousTile >= 100)
        {
            int TileRow = SceneModel.EnemyMostDangerousTile / 100;
            int TileNum = SceneModel.EnemyMostDangerousTile % 100;
            foreach (var card in selectedCardList)
            {
                if (card.Type == CardType.Spell && card.CardName == CardName.rage)
                {
                    if (elixirValue >= card.ElixirCost)
                    {
                        if (selectListCounter.ContainsKey(card.CardName) && (createdCardCounter - createdListCounter[card.CardName]) < 4)
                            continue;
                        spellModel = card;
                        break;
                    }
                }
            }
            CreateSpell(spellModel, TileRow, TileNum);
        }
    }
    /// <summary>
    /// charModels are sorted by danger value before an opposing card is chosen
    /// </summary>
    /// <param name="charModels"></param>

    void decision_defense(List<CharacterModel> charModels)
    {
        // OrderBy sorts in ascending order, so the least dangerous player character is tried
        // first. Only one counter card is queued per call.
        List<CharacterModel> sortedCharacterModels = charModels.OrderBy(o => o.Danger).ToList();
        foreach (CharacterModel character in sortedCharacterModels)
        {
            GameObject tileRow = character.TileRow;
            int tileRowNum = character.CurrentTileRow;
            // CurrentTileRow is 1 to 3 here, so lowestTileNum is 6 and the tile is chosen from 6
            // to 10.
            int lowestTileNum = tileRowNum < 6 ? 6 : tileRowNum;
            int tileNum = UnityEngine.Random.Range(lowestTileNum, 11);
            GameObject tile = TilesObjects.Instance.GetTile(tileRowNum, tileNum);
            CardModel charModeltoPut = selectOppositionCard(character.Card.Model);
            if (charModeltoPut != null)
            {
                CharacterModel characterModelTmp = new CharacterModel();
                characterModelTmp.Position = CharactersController.getPositionOnTile(tile);
                characterModelTmp.Tile = tile;
                characterModelTmp.CurrentTile = tileNum;
                characterModelTmp.CurrentTileRow = tileRowNum;
                SpawnTileNum = tileNum;
                characterModelTmp.Card = new CodeControl.ModelRef<CardModel>(charModeltoPut);
                characterModelTmp.CharacterType = CharacterType.ENEMY;
                characterModelTmp.TileRow = tileRow;
                AddCharacterToTasks(characterModelTmp);
                break;

            }
        }
    }

    /// <summary>
    /// Picks a random row and a tile from 6 to 10. It chooses a troop or building that is off its
    /// cooldown and queues it with a one-second delay, then adds up to two affiliate cards from its
    /// balance entry on the same spot.
    /// </summary>
    void decision_attack()
    {
        int TileRow = UnityEngine.Random.Range(1, 4);
        int TileNum = UnityEngine.Random.Range(6, 11);
        GameObject tileRowGameObject = TilesObjects.Instance.GetTile(TileRow, 0);
        GameObject tile = TilesObjects.Instance.GetTile(TileRow, TileNum);

        // caseRand is 1, 2 or 3. Eligible cards are ranked by hitpoints, by how often they have
        // been spawned, or by a random key.
        int caseRand = UnityEngine.Random.Range(1, 4);

        CardModel charModel = selectedCardList.Where(x => x.Type != CardType.Spell && (selectCardCounter - selectListCounter[x.CardName] >= 4)).OrderByDescending(o =>
        {
            if (caseRand == 1)
            {
                return o.Hitpoint;
            }
            else if (caseRand == 2)
            {
                return SpawnedCount[o.CardName];
            }
            else
            {
                return UnityEngine.Random.Range(1, 10000);
            }
        }).FirstOrDefault();

        // About 8 times in 20 this overrides the ranked choice with the card at index RandInt, as
        // long as it is a ready troop and the deck holds a card at that index.
        int RandInt = UnityEngine.Random.Range(0, 20);

        // The RandInt tests must come first, because && short-circuits and keeps
        // selectedCardList from being indexed past its end.
        if (RandInt < 8 && RandInt < selectedCardList.Count && selectedCardList[RandInt].Type != CardType.Spell
            && (selectCardCounter - selectListCounter[selectedCardList[RandInt].CardName] >= 4))
        {
            charModel = selectedCardList[RandInt];
        }

        if (charModel != null)
        {
            charModel = charModel.Clone();

            CharacterModel characterModel = new CharacterModel();

            // The miner is placed on tiles 1 to 5 instead.
            if (charModel.CardName == CardName.miner)
            {
                TileNum = UnityEngine.Random.Range(1, 6);
                tile = TilesObjects.Instance.GetTile(TileRow, TileNum);
            }

            characterModel.Position = CharactersController.getPositionOnTile(tile);
            characterModel.Tile = tile;
            characterModel.CurrentTile = TileNum;
            characterModel.CurrentTileRow = TileRow;
            SpawnTileNum = TileNum;
            characterModel.Card = new CodeControl.ModelRef<CardModel>(charModel);
            characterModel.CharacterType = CharacterType.ENEMY;
            characterModel.TileRow = tileRowGameObject;
            // Queuing bumps the card's cooldown at once, so the same card is ineligible as its own
            // affiliate below.
            AddCharacterToTasks(characterModel, true);
            if (levelController.BalansList.ContainsKey(characterModel.Card.Model.CardName))
            {
                int counter = 0;
                foreach (var affiliate in levelController.BalansList[characterModel.Card.Model.CardName].Affiliates)
                {
                    foreach (var card in selectedCardList)
                    {
                        if (card.Type != CardType.Spell && card.CardName == affiliate && (selectCardCounter - selectListCounter[card.CardName] >= 4))
                        {
                            CharacterModel characterModel2 = new CharacterModel();
                            // The miner case reassigns TileNum and tile, so any later affiliate in
                            // this call uses the miner's tile.
                            if (card.CardName == CardName.miner)
                            {
                                TileNum = UnityEngine.Random.Range(1, 6);
                                tile = TilesObjects.Instance.GetTile(TileRow, TileNum);
                            }
                            characterModel2.Position = CharactersController.getPositionOnTile(tile);
                            characterModel2.Tile = tile;
                            characterModel2.CurrentTile = TileNum;
                            characterModel2.CurrentTileRow = TileRow;
                            SpawnTileNum = TileNum;
                            characterModel2.Card = new CodeControl.ModelRef<CardModel>(card.Clone());
                            characterModel2.CharacterType = CharacterType.ENEMY;
                            characterModel2.TileRow = tileRowGameObject;
                            AddCharacterToTasks(characterModel2, true);

                            counter++;
                        }
                        if (counter >= 2)
                            break;
                    }

                    if (counter >= 2)
                        break;

                }
            }
        }


    }

    /// <summary>
    /// A null spell is ignored. Otherwise the spell is queued at the front of the task list.
    /// </summary>
    private void CreateSpell(CardModel SpellModel, int TileRow, int TileNum)
    {

        if (SpellModel != null)
        {
            GameObject tileRowGameObject = TilesObjects.Instance.GetTile(TileRow, 0);
            GameObject tile = TilesObjects.Instance.GetTile(TileRow, TileNum);
            CharacterModel characterModel2 = new CharacterModel();
            characterModel2.Position = CharactersController.getPositionOnTile(tile);
            characterModel2.Tile = tile;
            characterModel2.CurrentTile = TileNum;
            characterModel2.CurrentTileRow = TileRow;
            SpawnTileNum = TileNum;
            characterModel2.Card = new CodeControl.ModelRef<CardModel>(SpellModel);
            characterModel2.CharacterType = CharacterType.ENEMY;
            characterModel2.TileRow = tileRowGameObject;
            AddCharacterToTasks(characterModel2);
        }
    }

    /// <summary>
    /// Sort the List of Affiliates and Opponents according to the variables balanceScore
    /// </summary>
    /// <param name="enemyCardModel"></param>
    /// <returns></returns>
    private CardModel selectOppositionCard(CardModel enemyCardModel)
    {
        CardModel bestMatchCardModel = null;


        Dictionary<CardName, int> matchBalanceScore = new Dictionary<CardName, int>();

        // Scores each card whose Opponents list contains the threat by the threat's position in
        // that list. Index 0 is the strongest counter.
        foreach (var balance in balanceList)
        {
            if (balance.Value.Opponents.Contains(enemyCardModel.CardName))
            {
                var index = balance.Value.Opponents.IndexOf(enemyCardModel.CardName);
                if (matchBalanceScore.ContainsKey(balance.Key))
                {
                    if (index < matchBalanceScore[balance.Key])
                    {
                        matchBalanceScore[balance.Key] = index;
                    }
                }
                else
                    matchBalanceScore.Add(balance.Key, index);
            }
        }

        // Ordered by the smallest opponent index stored as the value, so the best counter is tried
        // first.
        var sortedBalanceList = matchBalanceScore.OrderBy(x => x.Value);

        // Takes the first deck troop or building for the best-scored names that is affordable and
        // off its four-task cooldown.
        foreach (var match in sortedBalanceList)
        {
            foreach (var card in selectedCardList)
            {
                if (card.Type != CardType.Spell && card.CardName == match.Key && elixirValue >= card.ElixirCost)
                {
                    if (selectListCounter.ContainsKey(card.CardName) && (selectCardCounter - selectListCounter[card.CardName]) < 4)
                        continue;
                    bestMatchCardModel = card;
                    break;
                }
            }
            if (bestMatchCardModel != null)
                break;
        }

        // Scans the Likes list of every balance entry for an affordable troop or building that is
        // off its cooldown, and assigns any match to bestMatchCardModel.
        foreach (var balance in balanceList)
        {
            if (balance.Value.Likes != null)
            {
                foreach (var match in balance.Value.Likes)
                {
                    foreach (var card in selectedCardList)
                    {
                        if (card.Type != CardType.Spell && card.CardName == match && elixirValue >= card.ElixirCost)
                        {
                            if (selectListCounter.ContainsKey(card.CardName) && (selectCardCounter - selectListCounter[card.CardName]) < 4)
                                continue;
                            bestMatchCardModel = card;
                            break;
                        }
                    }
                    if (bestMatchCardModel != null)
                        break;
                }
            }
        }

        // The last resort is a random eligible troop, used only if it is affordable now.
        if (bestMatchCardModel == null)
        {
            CardModel randomTroop = randomCard(selectedCardList.Where(s => s.Type != CardType.Spell && (selectCardCounter - selectListCounter[s.CardName] >= 4)).ToList());
            if (randomTroop != null && elixirValue >= randomTroop.ElixirCost)
                bestMatchCardModel = randomTroop;
        }
        if (bestMatchCardModel != null)
        {
            // Returns a clone, so the queued model is a separate object from the deck card.
            return bestMatchCardModel.Clone();
        }
        return null;
    }

    /// <summary>
    /// Spells go to the front with a one-second delay, and are dropped if a spell already heads the
    /// queue. Other cards go to the back, and are dropped once ten tasks are waiting. Their delay
    /// is 1 for attack picks, otherwise 3, 4 or 5 seconds. Every accepted task starts the card's
    /// four-task cooldown.
    /// </summary>
    private void AddCharacterToTasks(CharacterModel characterModel, bool alternatives = false)
    {
        if (characterModel.Card.Model.Type == CardType.Spell)
        {
            if (tasks.Count > 0 && tasks.First.Value.Character.Card.Model.Type == CardType.Spell)
                return;
            tasks.AddFirst(new AITask() { Character = characterModel, Delay = 1 });
            var taskDebug = new AiDebug
            {
                Name = characterModel.Card.Model.CardName.ToString(),
                Counter = selectCardCounter,
                CardNum = selectListCounter[characterModel.Card.Model.CardName]
            };
            AiTasks.Add(taskDebug);
            selectCardCounter++;
            selectListCounter[characterModel.Card.Model.CardName] = selectCardCounter;
        }
        else
        {
            if (tasks.Count >= 10)
                return;
            tasks.AddLast(new AITask() { Character = characterModel, Delay = alternatives ? 1 : UnityEngine.Random.Range(3, 6) });
            var taskDebug = new AiDebug
            {
                Name = characterModel.Card.Model.CardName.ToString(),
                Counter = selectCardCounter,
                CardNum = selectListCounter[characterModel.Card.Model.CardName]
            };
            AiTasks.Add(taskDebug);
            selectCardCounter++;
            selectListCounter[characterModel.Card.Model.CardName] = selectCardCounter;
        }
    }

    /// <summary>
    /// Returns false, and does nothing, when the AI is active and cannot afford the card. When the
    /// AI is inactive, cards are placed without spending elixir.
    /// </summary>
    private bool InstantiateCard(CharacterModel characterModel)
    {
        if (characterModel.Card.Model.ElixirCost <= elixirValue || !PomeloScript.Instance.IsAIActive)
        {
            if (PomeloScript.Instance.IsAIActive)
            {
                elixirValue -= characterModel.Card.Model.ElixirCost;
                changeEnemyElixirValue();
            }

            GameObject character = CharactersObjects.Instance.GetCharacter(characterModel.Card.Model.CardName);

            // A spell is created as one SpellController with a cloned card, marked started and
            // announced through NotifyChange. Its cast is recorded for the four-placement spell
            // cooldown.
            if (characterModel.Card.Model.Type == CardType.Spell)
            {
                CharacterModel enemyCharacterModel = new CharacterModel();
                enemyCharacterModel.Card = new ModelRef<CardModel>(characterModel.Card.Model.Clone());

                var newSpell = Instantiate<SpellController>(character, enemyCharacterModel, transform);
                enemyCharacterModel.Position = characterModel.Position;
                enemyCharacterModel.Tile = characterModel.Tile;
                enemyCharacterModel.TileRow = characterModel.TileRow;
                enemyCharacterModel.CharacterType = characterModel.CharacterType;
                enemyCharacterModel.Start = true;
                enemyCharacterModel.NotifyChange();
                createdCardCounter++;
                createdListCounter[characterModel.Card.Model.CardName] = createdCardCounter;

                var spellDebug = new AiDebug
                {
                    Name = characterModel.Card.Model.CardName.ToString(),
                    Counter = selectCardCounter,
                    CardNum = selectListCounter[characterModel.Card.Model.CardName]
                };
                SpawnedCards.Add(spellDebug);
                return true;
            }

            buildingOnPosition = null;


            // An active enemy building already on the same tile pushes the new one a tile toward
            // 6. Tile 9 becomes 8, and tile 6 becomes 7.
            if (characterModel.Card.Model.Type == CardType.Building)
            {
                buildingOnPosition = CharactersList.GetList().Where(t => t.CharacterType == CharacterType.ENEMY && t.Card.Model.Type == CardType.Building
                    && t.CurrentTileRow == characterModel.CurrentTileRow && t.CurrentTile == characterModel.CurrentTile && t.isActive == true).FirstOrDefault();

                if (buildingOnPosition != null)
                {
                    if (characterModel.CurrentTile > 6)
                    {
                        characterModel.CurrentTile -= 1;
                    }
                    else
                    {
                        characterModel.CurrentTile += 1;
                    }
                    GameObject tile = TilesObjects.Instance.GetTile(characterModel.CurrentTileRow, characterModel.CurrentTile);
                    characterModel.Position = CharactersController.getPositionOnTile(tile);
                }
            }

            SpawnedCount[characterModel.Card.Model.CardName] = SpawnedCount.ContainsKey(characterModel.Card.Model.CardName) ? SpawnedCount[characterModel.Card.Model.CardName] + 1 : 1;

            var spawnDebug = new AiDebug
            {
                Name = characterModel.Card.Model.CardName.ToString(),
                Counter = selectCardCounter,
                CardNum = selectListCounter[characterModel.Card.Model.CardName]
            };
            SpawnedCards.Add(spawnDebug);
            List<CharacterModel> characterModels = new List<CharacterModel>();
            // One model per unit of the card's Count, each with its own cloned card.
            for (int i = 0; i < characterModel.Card.Model.Count; i++)
            {
                CharacterModel enemyCharacterModel = new CharacterModel();
                enemyCharacterModel.Card = new ModelRef<CardModel>(characterModel.Card.Model.Clone());
                enemyCharacterModel.CharacterType = CharacterType.ENEMY;

                enemyCharacterModel.Position = characterModel.Position;
                enemyCharacterModel.TileRow = characterModel.TileRow;
                enemyCharacterModel.CurrentTile = characterModel.CurrentTile;
                enemyCharacterModel.Tile = characterModel.Tile;
                enemyCharacterModel.LocalTime = characterModel.LocalTime;
                enemyCharacterModel.Damaged = 0;
                characterModels.Add(enemyCharacterModel);
            }

            foreach (CharacterModel model in characterModels)
            {
                var newChar = Instantiate<CharactersController>(character, model, transform);
                newChar.Direction = Direction.LEFT;
            }

            Vector2[] offsets = new Vector2[] { new Vector2(0, 0) };
            // The offset order is set so the index in offsets matches the character index. For 4 units
            // a second pair is shifted 0.5 in x, and the shift is flipped on tile 10 so it stays
            // inside the board.
            if (characterModels.Count == 2)
                offsets = new Vector2[] { TwoPositions[1], TwoPositions[0] };
            else if (characterModels.Count == 3)
                offsets = new Vector2[] { ThreePositions[1], ThreePositions[0], ThreePositions[2] };
            else if (characterModels.Count == 4)
            {
                float shift = 0.5f;
                if (SpawnTileNum == 10)
                    shift *= -1;
                Vector2[] shiftedTwoPositions = new Vector2[2];
                TwoPositions.CopyTo(shiftedTwoPositions, 0);
                shiftedTwoPositions[0].x += shift;
                shiftedTwoPositions[1].x += shift;
                offsets = new Vector2[] { TwoPositions[1], shiftedTwoPositions[1], TwoPositions[0], shiftedTwoPositions[0] };
            }

            // Each unit gets its offset. The miner instead starts on tile 10 of its row, where the
            // row number is parsed from the row object's tag, and heads for the chosen tile.
            // PosInTile is 3 for a negative y offset, 1 above 0.22, and otherwise 2. A y of 0.25
            // gives 1, -0.25 gives 3, and 0.2 gives 2.
            for (int i = 0; i < characterModels.Count; i++)
            {
                if (characterModels[i].Card.Model.CardName == CardName.miner)
                {
                    int RowNum = int.Parse(characterModels[i].TileRow.tag);
                    var tileOfMiner = TilesObjects.Instance.GetTile(RowNum, 10);
                    characterModels[i].Position = CharactersController.getPositionOnTile(tileOfMiner);
                    characterModels[i].TargetPosition = CharactersController.getPositionOnTile(characterModels[i].Tile);
                }
                if (offsets[i].y < 0)
                {
                    characterModels[i].PosInTile = 3;
                }
                else if (offsets[i].y > 0.22f)
                {
                    characterModels[i].PosInTile = 1;
                }
                else
                {
                    characterModels[i].PosInTile = 2;
                }
                characterModels[i].Position.Set(characterModels[i].Position.x + offsets[i].x, characterModels[i].Position.y + offsets[i].y, characterModels[i].Position.z);
                characterModels[i].Damaged = 0;
                characterModels[i].Start = true;
                // Only the first unit of an extreme attacker is recorded, because the flag is
                // cleared on first use.
                if (instantiateAttacker)
                {
                    instantiateAttacker = false;
                    attackCharacterID = characterModels[i].CharacterObject.GetInstanceID();
                }
            }

            createdCardCounter++;

            return true;
        }

        return false;
    }

    public bool OpponentChat(GameChat.Chat chat)
    {
        CharactersObjects.Instance.gameChat.ShowEnemyChat(chat);
        return true;
    }

    /// <summary>
    /// Starts the enemy's stored effect clone for the given type. It returns false for any other
    /// EffectType.
    /// </summary>
    public bool OpponentDarkElixirActive(EffectType effect)
    {
        switch (effect)
        {
            case EffectType.Attack:
                darkElixir.StartEffect(darkElixir.EnemyAttack, true);
                break;
            case EffectType.Heal:
                darkElixir.StartEffect(darkElixir.EnemyHeal, true);
                break;
            case EffectType.Defence:
                darkElixir.StartEffect(darkElixir.EnemyDefence, true);
                break;
            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Places a mirrored copy of a move reported from the other side. Tile n becomes 11 - n, so
    /// tile 3 becomes 7. The card is looked up in the enemy deck by name, and the caller's
    /// localTime is passed through. The result is InstantiateCard's.
    /// </summary>
    public bool OpponentAction(CardName charName, int tileNum, int tileRowNum, float localTime)
    {


        GameObject tileRow = TilesObjects.Instance.GetTile(tileRowNum, 0);

        int mirroredTileNum = 11 - tileNum;

        GameObject tile = TilesObjects.Instance.GetTile(tileRowNum, mirroredTileNum);

        CharacterModel characterModel = new CharacterModel();
        characterModel.Position = CharactersController.getPositionOnTile(tile);
        characterModel.Tile = tile;
        SpawnTileNum = mirroredTileNum;
        characterModel.Card = new CodeControl.ModelRef<CardModel>(selectedCardList.FirstOrDefault(n => n.CardName == charName));
        characterModel.CharacterType = CharacterType.ENEMY;
        characterModel.LocalTime = localTime;
        characterModel.TileRow = tileRow;

        if (InstantiateCard(characterModel))
            return true;
        else
            return false;
    }

}
