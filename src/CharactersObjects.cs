using UnityEngine;

/// <summary>
/// The battle scene's holder (on the main camera): its controllers, panels and bars, the star
/// counts, and the prefabs of units, bullets and effects, loaded from Resources by enum name.
/// </summary>
public class CharactersObjects : MonoBehaviour
{
    private static CharactersObjects instance;

    public static CharactersObjects Instance
    {
        get { return instance; }
    }

    public LevelController levelController;
    public GameObject levelControllerGO;
    public EnemyController enemyController;
    public GameObject MatchMaking;
    public GameObject SpellPanel;
    public GameObject BattleHUD;
    public GameObject BattleMenu;
    public GameChat gameChat;
    public GameObject DeployEnergyBar;
    public GameObject PlayerEnergyBar;
    public GameObject EnemyEnergyBar;
    public GameObject SizeRefrence;

    public int PlayerStarsCount;
    public int EnemyStarsCount;

    void Awake()
    {
        instance = this;
    }

    public GameObject GetCharacter(CardName cardName)
    {
        return GetPrefab("Characters/" + cardName);
    }

    public GameObject GetBullets(BulletsName bulletName)
    {
        return GetPrefab("Bullets/" + bulletName);
    }

    public GameObject GetEtCetera(EtCeteras etCetera)
    {
        return GetPrefab("etc/" + etCetera);
    }

    private GameObject GetPrefab(string path)
    {
        return Resources.Load<GameObject>(StaticValue.BasePrefAddress + path);
    }
}
