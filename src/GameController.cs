/*
 * Builds a fixed card balance table in Awake. For each CardName key, a Balance holds Likes,
 * Affiliates and Opponents lists; some are filled by copying helper groups such as
 * LowHitPointList. Awake also creates the GameModel with an empty LevelModel and, as its last
 * step, instantiates a LevelController for that level under this transform. The table and groups
 * are exposed only through public fields.
 */
using CodeControl;
using System.Collections.Generic;

public class GameController : Controller<GameModel>
{
    /// <summary>
    /// Keyed by card. Dictionary.Add throws on a repeated key, so each card can have only one
    /// Balance, and Awake must run only once per instance.
    /// </summary>
    public Dictionary<CardName, Balance> BalansList = new Dictionary<CardName, Balance>();
    /// <summary>
    /// Holds only cannon. It is copied into the giant and balloon opponent lists.
    /// </summary>
    public List<CardName> BuildingList = new List<CardName>();
    public List<CardName> AirGround = new List<CardName>();
    /// <summary>
    /// Nothing is added to this list in Awake. The AddRange that copies it into giant's affiliates
    /// therefore adds no cards.
    /// </summary>
    public List<CardName> AreaDamage = new List<CardName>();

    /// <summary>
    /// Copied into valkyrie's and baby_dragon's opponents and into prince's affiliates.
    /// </summary>
    public List<CardName> LowHitPointList = new List<CardName>();
    /// <summary>
    /// Copied into wizard's opponents and witch's affiliates.
    /// </summary>
    public List<CardName> HighHitPointList = new List<CardName>();
    protected override void OnInitialize()
    {

    }
    /// <summary>
    /// Order matters here. The helper groups are filled before the balances that copy them, because
    /// AddRange copies only the group's contents at that moment. Cards added to a group later do
    /// not reach balances built earlier.
    /// </summary>
    private void Awake()
    {
        // The model is created here instead of arriving through initialization, so OnInitialize
        // has nothing to do.
        model = new GameModel();
        var levelModel = new LevelModel();
        // Both level collections start empty but not null before the level is wrapped in a
        // ModelRef.
        levelModel.LevelCards = new ModelRefs<LevelCardModel>();
        levelModel.Cards = new ModelRefs<CardModel>();
        model.Level = new ModelRef<LevelModel>(levelModel);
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

        // The balance variable is reused, but each card gets a fresh Balance, so no two entries
        // share lists.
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
        // After copying the seven low hit point cards, spear_goblins is added again, so it appears
        // twice in valkyrie's opponents.
        balance.Opponents.AddRange(LowHitPointList);
        balance.Opponents.Add(CardName.witch);
        balance.Opponents.Add(CardName.musketeer);
        balance.Opponents.Add(CardName.spear_goblins);
        BalansList.Add(CardName.valkyrie, balance);

        // Wizard's entry is the first to use Likes. Its affiliates match valkyrie's, but its
        // opponents copy the high hit point group instead of the low one.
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
        //knight
        balance = new Balance();
        // Knight's opponents are the same four cards as witch's.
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
        // Prince's affiliates take all seven low hit point cards between balloon, rage,
        // dark_prince and knight.
        balance.Affiliates.Add(CardName.balloon);
        balance.Affiliates.Add(CardName.rage);
        balance.Affiliates.AddRange(LowHitPointList);
        balance.Affiliates.Add(CardName.dark_prince);
        balance.Affiliates.Add(CardName.knight);
        balance.Opponents.Add(CardName.giant);
        balance.Opponents.Add(CardName.barbarians);
        BalansList.Add(CardName.prince, balance);

        balance = new Balance();
        // Baby dragon has the longest opponent list. Archers, spear_goblins and barbarians appear
        // both on their own and through the low hit point group.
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
        // Skeleton has only opponents and no Likes or Affiliates.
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
        // Balloon's opponents end with the building group, so cannon is the last entry and xbow
        // comes just before it.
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

        // Runs after the whole table is built. The LevelController gets the level model created at
        // the start of Awake and is parented to this transform.
        Controller.Instantiate<LevelController>(model.Level.Model,transform);
    }
}
