/*
 * Drives one side's tower in a lane battle. It binds to a TowerModel and finds its HUD pieces and
 * per-row attack points at initialisation. On each unpaused frame it keeps or picks a target and
 * fires a projectile whenever the attack timer runs out. Hit, which nothing in this class calls,
 * applies the tower's damage to the target's halo, shield or health, in that order. OnModelChanged
 * updates the hitpoint bar, flashes and fades the sprite, awards stars to the opposing side at
 * 65%, 30% and 0% of maximum hitpoints, and pauses the game when the tower falls.
 */
using CodeControl;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Utilities;
using CodeStage.AntiCheat.ObscuredTypes;

public class TowerController : Controller<TowerModel>, IPause
{
    #region Fields
    /// <summary>
    /// Star counts are held as ObscuredInt from the anti-cheat library and are read and written as
    /// int through the properties below.
    /// </summary>
    ObscuredInt _playerStarsCount = 0;
    ObscuredInt _enemyStarsCount = 0;
    ObscuredInt _lastPlayerStarsCount = 0;
    ObscuredInt _lastEnemyStarsCount = 0;
    /// <summary>
    /// Fallback tile widths; OnInitialize replaces them with the measured world width of the tiles
    /// in column 5.
    /// </summary>
    float tile1Width = 0.9592826f;
    float tile2Width = 0.9592826f;
    float tile3Width = 0.9592826f;
    public GameObject towerAttack;
    private PlayMakerFSM starFsm;
    private TextMesh hitpointTextMesh;
    float maxHitPoint;
    Text crownCount;
    Text enemyCrownCount;
    EnergyBar energyBar;
    Pause pause;
    bool isPause;
    GameObject starsLeft;
    GameObject starsRight;
    GameObject battleMenu;
    SpriteRenderer spriteRenderer;
    SpriteRenderer destroyed;
    /// <summary>
    /// Setting either public count also writes it to CharactersObjects.Instance, so the two copies
    /// match only while changes go through these setters.
    /// </summary>
    public int PlayerStarsCount
    {
        get
        {
            return _playerStarsCount;
        }
        set
        {
            _playerStarsCount = value;
            CharactersObjects.Instance.PlayerStarsCount = value;
        }
    }
    public int EnemyStarsCount
    {
        get
        {
            return _enemyStarsCount;
        }
        set
        {
            _enemyStarsCount = value;
            CharactersObjects.Instance.EnemyStarsCount = value;
        }
    }
    /// <summary>
    /// Highest star count already announced. OnModelChanged compares against it so that chat lines
    /// and the star animation fire once per newly earned star, not on every later hitpoint change.
    /// </summary>
    int lastPlayerStarsCount
    {
        get
        {
            return _lastPlayerStarsCount;
        }
        set
        {
            _lastPlayerStarsCount = value;
        }
    }
    int lastEnemyStarsCount
    {
        get
        {
            return _lastEnemyStarsCount;
        }
        set
        {
            _lastEnemyStarsCount = value;
        }
    }
    /// <summary>
    /// LastHitpoint detects a drop between changes; ColorChanged blocks a new hit flash until the
    /// previous one has faded back.
    /// </summary>
    float LastHitpoint;
    bool ColorChanged;

    #endregion

    #region Pause
    /// <summary>
    /// While paused, Update returns at once, so no retargeting happens and the attack timer does
    /// not count down.
    /// </summary>
    public void Pause()
    {
        isPause = true;
    }
    #endregion

    #region Resume
    public void Resume()
    {
        isPause = false;
    }
    #endregion

    List<CharacterModel> characterModellist;
    /// <summary>
    /// Starts at 0, so the first attack fires on the first frame a target exists. It keeps
    /// decreasing while there is no target, so an idle tower fires as soon as one appears.
    /// </summary>
    private float attackTimer;
    private Animator animator;

    #region OnInitialize

    protected override void OnInitialize()
    {
        gameObject.AddComponent<PauseComponent>();
        battleMenu = GameObject.Find("BattleMenu");
        var battleHud = battleMenu.transform.FindChild("BattleHUD");
        var statusPanel = battleHud.transform.FindChild("StatusPanel");
        animator = gameObject.transform.FindChild("AttackPos").GetComponent<Animator>();

        starFsm = GetComponent<PlayMakerFSM>();
        starsLeft = statusPanel.transform.FindChild("StarsLeft").gameObject;
        starsRight = statusPanel.transform.FindChild("StarsRight").gameObject;
        spriteRenderer = transform.GetComponent<SpriteRenderer>();
        destroyed = transform.FindChild("Destroyed").GetComponent<SpriteRenderer>();
        PlayerStarsCount = 0;
        EnemyStarsCount = 0;
        lastPlayerStarsCount = 0;
        lastEnemyStarsCount = 0;
        pause = FindObjectOfType<Pause>();
        var lvl = CodeControl.Model.First<LevelModel>();
        // The bar is chosen by side and spans 0 to the starting Hitpoint. That same value becomes
        // maxHitPoint for the star thresholds and the alpha fade.
        if (model.Type == CharacterType.PLAYER)
        {
            energyBar = battleMenu.transform.FindChild("PlayerTowerHitpoint").GetComponent<EnergyBar>();
        }
        else
        {
            energyBar = battleMenu.transform.FindChild("EnemyTowerHitpoint").GetComponent<EnergyBar>();
        }
        energyBar.valueMin = 0;
        energyBar.valueMax = model.Hitpoint;
        energyBar.valueCurrent = model.Hitpoint;

        hitpointTextMesh = transform.gameObject.GetComponentInChildren<TextMesh>();
        hitpointTextMesh.text = model.Hitpoint.ToString();
        maxHitPoint = model.Hitpoint;
        LastHitpoint = model.Hitpoint;

        transform.position = model.Position;

        // Child points Pos1 to Pos3 are copied into the model as the tower's reference points for
        // tile rows 1 to 3. Targeting measures distance from the point that matches a unit's row.
        model.Pos1 = transform.FindChild("Pos1").position;
        model.Pos2 = transform.FindChild("Pos2").position;
        model.Pos3 = transform.FindChild("Pos3").position;

        var tile1 = TilesObjects.Instance.GetTile(1, 5).transform;
        var tile2 = TilesObjects.Instance.GetTile(2, 5).transform;
        var tile3 = TilesObjects.Instance.GetTile(3, 5).transform;

        BoxCollider box1 = tile1.GetComponent<BoxCollider>();
        BoxCollider box2 = tile2.GetComponent<BoxCollider>();
        BoxCollider box3 = tile3.GetComponent<BoxCollider>();

        // A tile's world width is its collider width times its lossy scale; for example, size 1 at
        // scale 1.2 gives 1.2. isInRange multiplies this width by the range in tiles.
        tile1Width = box1.size.x * tile1.lossyScale.x;
        tile2Width = box2.size.x * tile2.lossyScale.x;
        tile3Width = box3.size.x * tile3.lossyScale.x;
    }

    #endregion

    #region Update

    void Update()
    {
        if (isPause)
        {
            return;
        }

        selectTarget(model.RangeTile);
        attackTimer -= Time.deltaTime;

        // Only CharacterModel targets are shot at; a TowerModel target stays selected but is never
        // fired on.
        if (attackTimer <= 0 && model.Target != null && model.Target.GetType() == typeof(CharacterModel))
        {
            var target = model.Target as CharacterModel;
            attackTimer = model.HitSpeed;
            var bulletPrefab = CharactersObjects.Instance.GetBullets(BulletsName.par_tower);
            // The projectile is created active under BulletsParent. Its FSM gets AttackPos as the
            // start and the target's mid-height as the end; then it is set inactive again and
            // TowerAttack plays. If the prefab has no FSM, the projectile stays active and no
            // animation plays.
            towerAttack = Instantiate(bulletPrefab, CharactersObjects.Instance.levelController.BulletsParent);
            towerAttack.SetActive(true);
            PlayMakerFSM attackFSM = towerAttack.GetComponent<PlayMakerFSM>();
            if (attackFSM != null)
            {
                var tpos =
                gameObject.transform.FindChild("AttackPos").position;
                attackFSM.FsmVariables.FindFsmVector3("PosStart").Value =
                    tpos;

                var enemyPos = target.Position;
                var pos = new Vector3(enemyPos.x, enemyPos.y + (target.Height / 2f), enemyPos.z);

                attackFSM.FsmVariables.FindFsmVector3("PosEnd").Value =
                    pos;

                attackFSM.FsmVariables.FindFsmGameObject("Parent").Value =
                    gameObject;


                // One above the target's sorting order, so the projectile draws over it.
                attackFSM.FsmVariables.FindFsmInt("SortingOrder").Value =
                    target.CharacterObject.GetComponent<MeshRenderer>().sortingOrder + 1;

                towerAttack.SetActive(false);
                animator.Play("TowerAttack");
            }
        }
    }
    #endregion

    #region selectTarget

    /// <summary>
    /// Keeps the current target while it is a living character still in range, and always keeps a
    /// tower target. Otherwise it scans for a new target and stores it, or stores null when none
    /// qualifies, which clears a dead or departed target.
    /// </summary>
    void selectTarget(int rangeTile)
    {
        if (model.Target != null)
        {
            if (model.Target.GetType() == typeof(CharacterModel))
            {
                var target = model.Target as CharacterModel;
                if (target.CurrentHitPoint > 0)
                {
                    if (isInRange(target, rangeTile))
                    {
                        return;
                    }
                }
            }
            if (model.Target.GetType() == typeof(TowerModel))
            {
                return;
            }
        }
        CharacterModel selected = null;
        var selectedDist = 0f;

        // Spell cards are never targets, nor units without a card.
        characterModellist = CharactersList.GetList().Where(t => t.Card.Model != null && t.Card.Model.Type != CardType.Spell).ToList();

        if (characterModellist != null && characterModellist.Count > 0)
        {
            // Candidates are ordered by card Hitpoint, then Damage, and are replaced only by a
            // strictly smaller distance. Among equally distant units, the one with the lowest card
            // Hitpoint (then Damage) wins.
            foreach (var characterModel in characterModellist.OrderBy(x => x.Card.Model.Hitpoint).ThenBy(x => x.Card.Model.Damage).ToList())
            {
                // Only units of the opposite side whose Start flag is set are considered.
                if (characterModel != null && characterModel.Card.Model != null && characterModel.CharacterType != model.Type)
                {
                    if (!isInTarget(characterModel))
                    {
                        continue;
                    }
                    var dist = 0f;

                    switch (characterModel.CurrentTileRow)
                    {
                        case 1:
                            dist = distanceX(model.Pos1, characterModel.Position);
                            break;
                        case 2:
                            dist = distanceX(model.Pos2, characterModel.Position);
                            break;
                        case 3:
                            dist = distanceX(model.Pos3, characterModel.Position);
                            break;
                    }

                    if (isInRange(characterModel, rangeTile) && characterModel.CurrentHitPoint > 0)
                    {
                        if (selected == null)
                        {
                            selected = characterModel;
                            selectedDist = dist;
                        }
                        else
                        {
                            // Both distances are measured from the tower.
                            if (dist < selectedDist)
                            {
                                selected = characterModel;
                                selectedDist = dist;
                            }
                        }
                    }
                }
            }
        }

        model.Target = selected;
    }
    #endregion

    #region isInRange

    /// <summary>
    /// Range is horizontal only: a unit is in range when its x distance from its row's attack point
    /// is at most (range + 0.5) tile widths. With range 3 and tile width 1.2, the limit is 4.2.
    /// Units outside rows 1 to 3 are measured from the tower's own position, using row 2's width.
    /// </summary>
    bool isInRange(CharacterModel characterModel, float rangeTile)
    {
        switch (characterModel.CurrentTileRow)
        {
            case 1:
                return distanceX(model.Pos1, characterModel.Position) <= (rangeTile + 0.5) * tile1Width;
            case 2:
                return distanceX(model.Pos2, characterModel.Position) <= (rangeTile + 0.5) * tile2Width;
            case 3:
                return distanceX(model.Pos3, characterModel.Position) <= (rangeTile + 0.5) * tile3Width;
            default:
                return distanceX(model.Position, characterModel.Position) <= (rangeTile + 0.5) * tile2Width;
        }
    }
    #endregion

    #region isInTarget

    bool isInTarget(CharacterModel targetCharacterModel)
    {
        if (!targetCharacterModel.Start)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region distanceX

    /// <summary>
    /// Ignores y and z, so only the x separation counts.
    /// </summary>
    float distanceX(Vector3 position1, Vector3 position2)
    {
        return Mathf.Abs(position1.x - position2.x);
    }
    #endregion

    #region Hit

    public void Hit()
    {
        if (model.Target != null && model.Target.GetType() == typeof(CharacterModel))
        {
            // When PomeloScript.Instance.isCheating is true, damage gains a floored tenth: 95
            // becomes 95 + 9 = 104.
            var damage = model.Damage +
                         (PomeloScript.Instance.isCheating ? Mathf.FloorToInt(model.Damage * .1f) : 0);
            var character = model.Target as CharacterModel;
            if (character.Card.Model != null)
            {
                // A halo takes the whole hit even when the hit exceeds it, and nothing carries
                // over to the shield or health. At 0 or below, the halo's FSM receives Destroy.
                if (character.CurrentHalo > 0)
                {
                    character.CurrentHalo -= damage;
                    if (character.CurrentHalo <= 0)
                    {
                        character.witch_halo.SendEvent("Destroy");
                    }
                    character.NotifyChange();
                }
                else if (character.CurrentShield > 0)
                {
                    // Shield hits accumulate in ShieldDamaged. If CurrentShield reads 0 or less
                    // afterwards, the current animation name is saved in LastAnimation, and
                    // Shield_Drop plays once at time scale 1.
                    character.ShieldDamaged += damage;
                    if (character.CurrentShield <= 0)
                    {
                        SkeletonAnimation skel = character.CharacterObject.GetComponent<SkeletonAnimation>();
                        character.LastAnimation = skel.AnimationName;
                        skel.state.CSetAnimation(character, 0, "Shield_Drop", false);
                        skel.timeScale = 1;
                    }

                    character.NotifyChange();
                }
                else
                {
                    // With no halo or shield, the hit adds to Damaged. Each branch calls
                    // NotifyChange so that listeners on the character see the new values.
                    character.Damaged += damage;
                    character.NotifyChange();
                }
            }
        }
    }

    #endregion

    #region OnModelChanged

    protected override void OnModelChanged()
    {
        energyBar.valueCurrent = model.Hitpoint;
        // A drop in Hitpoint since the last change tints both sprites for 0.06 s, then tweens them
        // back to white over 0.06 s. ColorChanged clears only when that second tween completes, so
        // hits during the flash do not restart it.
        if (model.Hitpoint < LastHitpoint && !ColorChanged)
        {
            ColorChanged = true;
            spriteRenderer.material.DOColor(model.Type == CharacterType.PLAYER ? new Color32(140, 200, 255, 255) : new Color32(255, 200, 180, 255), "_Color", 0.06f);
            destroyed.material.DOColor(model.Type == CharacterType.PLAYER ? new Color32(140, 200, 255, 255) : new Color32(255, 200, 180, 255), "_Color", 0.06f).OnComplete(() => { spriteRenderer.material.DOColor(new Color32(255, 255, 255, 255), "_Color", 0.06f); destroyed.material.DOColor(new Color32(255, 255, 255, 255), "_Color", 0.06f).OnComplete(() => { ColorChanged = false; }); });
        }
        LastHitpoint = model.Hitpoint;
        Color color = spriteRenderer.color;
        // Alpha tracks remaining health. maxHitPoint is a float, so the ratio is not truncated:
        // 600 of 2000 gives 0.3.
        color.a = model.Hitpoint / maxHitPoint;
        spriteRenderer.color = color;
        // Damage to the enemy tower earns stars for the player (left group), and damage to the
        // player tower earns them for the enemy (right group). Checked from 3 stars down: 0 or
        // less gives 3, at most 30% gives 2, at most 65% gives 1. With a maximum of 2000, 1300
        // gives 1 star and 600 gives 2.
        if (model.Type == CharacterType.ENEMY)
        {
            // maxHitPoint * 0 / 100 is 0, so this branch covers a tower at 0 hitpoints or below.
            if (model.Hitpoint <= maxHitPoint * 0 / 100.0f)
            {
                var star = starsLeft.transform.FindChild("Star3");
                star.GetChild(0).gameObject.SetActive(false);
                PlayerStarsCount = 3;
                // Hiding the star's child and setting the count repeat on every change within this
                // band. The chat line, the FSM Star variable and the Start event run only when the
                // count rises above the last announced one.
                if (starFsm != null && PlayerStarsCount > lastPlayerStarsCount)
                {
                    AiChatManager.Instance.LoseChat();
                    lastPlayerStarsCount = PlayerStarsCount;
                    starFsm.FsmVariables.GetFsmGameObject("Star").Value = star.gameObject;
                    starFsm.SendEvent("Start");
                }
            }
            else if (model.Hitpoint <= maxHitPoint * 30 / 100.0f)
            {
                var star = starsLeft.transform.FindChild("Star2");
                star.GetChild(0).gameObject.SetActive(false);
                PlayerStarsCount = 2;
                if (starFsm != null && PlayerStarsCount > lastPlayerStarsCount)
                {
                    AiChatManager.Instance.LossStarChat();
                    lastPlayerStarsCount = PlayerStarsCount;
                    starFsm.FsmVariables.GetFsmGameObject("Star").Value = star.gameObject;
                    starFsm.SendEvent("Start");
                }
            }
            else if (model.Hitpoint <= maxHitPoint * 65 / 100.0f)
            {
                var star = starsLeft.transform.FindChild("Star1");
                star.GetChild(0).gameObject.SetActive(false);
                PlayerStarsCount = 1;
                if (starFsm != null && PlayerStarsCount > lastPlayerStarsCount)
                {
                    AiChatManager.Instance.LossStarChat();
                    lastPlayerStarsCount = PlayerStarsCount;
                    starFsm.FsmVariables.GetFsmGameObject("Star").Value = star.gameObject;
                    starFsm.SendEvent("Start");
                }
            }
        }
        else
        {
            if (model.Hitpoint <= maxHitPoint * 0 / 100.0f)
            {
                var star = starsRight.transform.FindChild("Star3");
                star.GetChild(0).gameObject.SetActive(false);
                EnemyStarsCount = 3;
                if (starFsm != null && EnemyStarsCount > lastEnemyStarsCount)
                {
                    AiChatManager.Instance.WinChat();
                    lastEnemyStarsCount = EnemyStarsCount;
                    starFsm.FsmVariables.GetFsmGameObject("Star").Value = star.gameObject;
                    starFsm.SendEvent("Start");
                }
            }
            else if (model.Hitpoint <= maxHitPoint * 30 / 100.0f)
            {
                var star = starsRight.transform.FindChild("Star2");
                star.GetChild(0).gameObject.SetActive(false);
                EnemyStarsCount = 2;
                if (starFsm != null && EnemyStarsCount > lastEnemyStarsCount)
                {
                    AiChatManager.Instance.GetStarChat();
                    lastEnemyStarsCount = EnemyStarsCount;
                    starFsm.FsmVariables.GetFsmGameObject("Star").Value = star.gameObject;
                    starFsm.SendEvent("Start");
                }
            }
            else if (model.Hitpoint <= maxHitPoint * 65 / 100.0f)
            {
                var star = starsRight.transform.FindChild("Star1");
                star.GetChild(0).gameObject.SetActive(false);
                EnemyStarsCount = 1;
                if (starFsm != null && EnemyStarsCount > lastEnemyStarsCount)
                {
                    AiChatManager.Instance.GetStarChat();
                    lastEnemyStarsCount = EnemyStarsCount;
                    starFsm.FsmVariables.GetFsmGameObject("Star").Value = star.gameObject;
                    starFsm.SendEvent("Start");
                }
            }
        }
        // A destroyed tower pauses the game through the Pause object found at initialisation.
        if (model.Hitpoint <= 0)
        {
            pause.PauseGame();
        }
    }
    #endregion
}
