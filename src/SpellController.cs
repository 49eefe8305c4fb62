/*
 * Drives a spell that has been cast on a tile of the board, from setup through its area effects to
 * cleanup. OnInitialize caches both tower models. The first Update after model.Start turns true
 * reads the target tile and row, works out a reach scale and side, and feeds positions and values
 * to PlayMakerFSM components before sending them "Start". Later frames apply the lasting effects
 * of poison, rage and freeze to units near the tile. Hit applies burst damage to units and
 * possibly a tower, Scale resizes effect objects to the row, and OnDestroy takes rage and freeze
 * off units still in range.
 */
using System;
using System.Linq;
using Assets.Scripts.Utilities;
using CodeControl;
using UnityEngine;
using Spine.Unity;

public class SpellController : Controller<CharacterModel>, IPause
{
    public ParticleScaler ParticleScaler;
    /// <summary>
    /// Set by Pause and cleared by Resume; while true, Update does nothing, so the poison timer
    /// stops and no setup or effect runs.
    /// </summary>
    private bool pause;
    /// <summary>
    /// Becomes true at the end of the first started Update, so the tile setup and FSM "Start"
    /// events run once and every later frame runs the area-effect branch.
    /// </summary>
    private bool initialized;
    private GameObject spellPath;
    /// <summary>
    /// Horizontal reach factor taken from the tile number and the caster's side, for example tile 7
    /// for a friend gives 0.7.
    /// </summary>
    private float scale;
    /// <summary>
    /// Seconds gathered since the last poison tick; Update sets it back to zero once it reaches
    /// one.
    /// </summary>
    private float timer;
    private PlayMakerFSM playMakerFsm;
    private GameObject tileRow;
    /// <summary>
    /// Row number parsed from the row object's tag; picks the tiles for three-tile spells, the
    /// tower point, and the TileOrder value sent to the FSMs.
    /// </summary>
    private int tileRowNum;
    /// <summary>
    /// Counts lightning strikes within one Hit call so that no more than three units are struck.
    /// </summary>
    private int LightningHitCount;
    /// <summary>
    /// Every PlayMakerFSM on this object, one per arrow for the arrows card; Update and Scale index
    /// slots 0 to 2, so at least three must exist.
    /// </summary>
    private PlayMakerFSM[] fsms;
    private TowerModel enemyTowerModel;
    private TowerModel towerModel;

    public void Pause()
    {
        pause = true;
    }

    public void Resume()
    {
        pause = false;
    }

    /// <summary>
    /// Needs a LevelModel to exist, because the player and enemy tower models are read once here
    /// and reused by getTowerInRange.
    /// </summary>
    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        gameObject.AddComponent<PauseComponent>();

        var levelModel = Model.First<LevelModel>();
        towerModel = levelModel.PlayerTower.Model;
        enemyTowerModel = levelModel.EnemyTower.Model;
    }

    void Update()
    {
        if (pause)
            return;

        if (model.Start)
        {
            if (!initialized)
            {
                // The sprite is hidden once the spell starts, leaving the visuals to the FSMs.
                GetComponent<SpriteRenderer>().enabled = false;
                playMakerFsm = GetComponent<PlayMakerFSM>();
                // The tile and row tags must hold integers, or int.Parse throws and setup stops.
                var tileNum = int.Parse(model.Tile.tag);
                scale = tileNum/10f;
                // Tile 10 gives 1.1 rather than 1.0, for example, while tile 4 gives 0.4.
                if (tileNum == 10) scale = 1.1f;

                tileRow = model.Tile.transform.parent.gameObject;
                tileRowNum = int.Parse(tileRow.tag);

                // Records tile and row on the model, because the in-range tests in Update,
                // OnDestroy and the unit loops compare these values with each unit's own.
                model.CurrentTileRow = tileRowNum;
                model.TileRow = tileRow;
                model.CurrentTile = tileNum;

                var isEnemyTower = false;
                // Rage swaps the stored side: a friend's rage becomes ENEMY, so the later test for
                // a different side picks out the caster's own units, not the opponents'.
                if (model.CharacterType == CharacterType.FRIEND)
                {
                    if (model.Card.Model.CardName == CardName.rage) model.CharacterType = CharacterType.ENEMY;
                    else
                    {
                        model.CharacterType = CharacterType.FRIEND;
                    }
                }
                else
                {
                    isEnemyTower = true;
                    // From the enemy's side the count runs the other way: tile 3 gives 0.8 and
                    // tile 1 gives 1.1, not 1.0.
                    scale = (11 - tileNum)/10f;
                    if (tileNum == 1) scale = 1.1f;

                    if (model.Card.Model.CardName == CardName.rage)
                    {
                        model.CharacterType = CharacterType.FRIEND;
                    }
                    else
                    {
                        model.CharacterType = CharacterType.ENEMY;
                    }
                }


                // Rocket and fire ball fly along the row's SpellPath child, which is moved to
                // positive x for the enemy side and negative x for the friend side and stretched
                // by scale.
                if (model.Card.Model.CardName == CardName.rocket || model.Card.Model.CardName == CardName.fire_ball)
                {
                    spellPath = tileRow.transform.FindChild("SpellPath").gameObject;
                    if (isEnemyTower)
                    {
                        spellPath.transform.position = new Vector3(Mathf.Abs(spellPath.transform.position.x),
                            spellPath.transform.position.y, spellPath.transform.position.z);
                        // For the enemy side the y component of the quaternion is set directly to
                        // 180; the other components are kept as they are.
                        spellPath.transform.rotation = new Quaternion(spellPath.transform.rotation.x, 180f,
                            spellPath.transform.rotation.z, spellPath.transform.rotation.w);
                    }
                    else
                    {
                        spellPath.transform.position = new Vector3(-Mathf.Abs(spellPath.transform.position.x),
                            spellPath.transform.position.y, spellPath.transform.position.z);
                        spellPath.transform.rotation = new Quaternion(spellPath.transform.rotation.x, 0,
                            spellPath.transform.rotation.z, spellPath.transform.rotation.w);
                    }
                    spellPath.transform.localScale = new Vector3(scale, spellPath.transform.localScale.y,
                        spellPath.transform.localScale.z);
                    playMakerFsm.FsmVariables.FindFsmGameObject("Path").Value = spellPath;
                    playMakerFsm.FsmVariables.FindFsmFloat("Scale").Value = scale;
                    // TileOrder runs opposite to the row: row 1 gives 3 and row 3 gives 1.
                    playMakerFsm.FsmVariables.FindFsmInt("TileOrder").Value = 4 - tileRowNum;

                    playMakerFsm.SendEvent("Start");
                }
                if (model.Card.Model.CardName == CardName.freeze)
                {
                    int i1, i2, i3;
                    // Chooses three neighbouring tiles and keeps them inside 1 to 10: tile 1 gives
                    // 1, 2, 3; tile 10 gives 8, 9, 10; tile 5 gives 4, 5, 6.
                    if (tileNum < 2)
                    {
                        i1 = 1;
                        i2 = 2;
                        i3 = 3;
                    }
                    else if (tileNum > 9)
                    {
                        i1 = 8;
                        i2 = 9;
                        i3 = 10;
                    }
                    else
                    {
                        i1 = tileNum - 1;
                        i2 = tileNum;
                        i3 = tileNum + 1;
                    }

                    playMakerFsm.FsmVariables.FindFsmGameObject("FreezedTile1").Value = TilesObjects.Instance.GetTile(tileRowNum, i1);
                    playMakerFsm.FsmVariables.FindFsmGameObject("FreezedTile2").Value = TilesObjects.Instance.GetTile(tileRowNum, i2);
                    playMakerFsm.FsmVariables.FindFsmGameObject("FreezedTile3").Value = TilesObjects.Instance.GetTile(tileRowNum, i3);
                    playMakerFsm.FsmVariables.FindFsmFloat("Duration").Value = model.Card.Model.Duration;
                    playMakerFsm.FsmVariables.FindFsmInt("TileOrder").Value = 4 - tileRowNum;

                    playMakerFsm.SendEvent("Start");
                }
                if (model.Card.Model.CardName == CardName.poison)
                {
                    // Poison needs only the target tile's world position, plus the effect time
                    // from the card.
                    playMakerFsm.FsmVariables.FindFsmVector3("PosStart").Value = model.Tile.transform.position;
                    playMakerFsm.FsmVariables.FindFsmFloat("Duration").Value = model.Card.Model.Duration;
                    playMakerFsm.FsmVariables.FindFsmInt("TileOrder").Value = 4 - tileRowNum;
                    playMakerFsm.SendEvent("Start");
                }
                // Rage picks the same clamped three tiles as freeze, but hands the FSM their
                // positions, not the tile objects.
                if (model.Card.Model.CardName == CardName.rage)
                {
                    int i1, i2, i3;
                    if (tileNum < 2)
                    {
                        i1 = 1;
                        i2 = 2;
                        i3 = 3;
                    }
                    else if (tileNum > 9)
                    {
                        i1 = 8;
                        i2 = 9;
                        i3 = 10;
                    }
                    else
                    {
                        i1 = tileNum - 1;
                        i2 = tileNum;
                        i3 = tileNum + 1;
                    }

                    playMakerFsm.FsmVariables.FindFsmVector3("PosStart1").Value = TilesObjects.Instance.GetTile(tileRowNum, i1).transform.position;
                    playMakerFsm.FsmVariables.FindFsmVector3("PosStart2").Value = TilesObjects.Instance.GetTile(tileRowNum, i2).transform.position;
                    playMakerFsm.FsmVariables.FindFsmVector3("PosStart3").Value = TilesObjects.Instance.GetTile(tileRowNum, i3).transform.position;
                    playMakerFsm.FsmVariables.FindFsmFloat("Duration").Value = model.Card.Model.Duration;
                    playMakerFsm.FsmVariables.FindFsmInt("TileOrder").Value = 4 - tileRowNum;
                    playMakerFsm.SendEvent("Start");
                }
                if (model.Card.Model.CardName == CardName.lightning)
                {
                    int i1, i2, i3;
                    if (tileNum < 2)
                    {
                        i1 = 1;
                        i2 = 2;
                        i3 = 3;
                    }
                    else if (tileNum > 9)
                    {
                        i1 = 8;
                        i2 = 9;
                        i3 = 10;
                    }
                    else
                    {
                        i1 = tileNum - 1;
                        i2 = tileNum;
                        i3 = tileNum + 1;
                    }

                    // Each bolt begins six units above its tile and ends on the tile itself.
                    var i1Pos = TilesObjects.Instance.GetTile(tileRowNum, i1).transform.position;
                    var i2Pos = TilesObjects.Instance.GetTile(tileRowNum, i2).transform.position;
                    var i3Pos = TilesObjects.Instance.GetTile(tileRowNum, i3).transform.position;

                    playMakerFsm.FsmVariables.FindFsmVector3("PosStart1").Value = new Vector3(i1Pos.x, i1Pos.y + 6F, i1Pos.z);
                    playMakerFsm.FsmVariables.FindFsmVector3("PosEnd1").Value = i1Pos;
                    playMakerFsm.FsmVariables.FindFsmVector3("PosStart2").Value = new Vector3(i2Pos.x, i2Pos.y + 6f, i2Pos.z);
                    playMakerFsm.FsmVariables.FindFsmVector3("PosEnd2").Value = i2Pos;
                    playMakerFsm.FsmVariables.FindFsmVector3("PosStart3").Value = new Vector3(i3Pos.x, i3Pos.y + 6f, i3Pos.z);
                    playMakerFsm.FsmVariables.FindFsmVector3("PosEnd3").Value = i3Pos; playMakerFsm.FsmVariables.FindFsmInt("TileOrder").Value = 4 - tileRowNum;

                    playMakerFsm.SendEvent("Start");
                }

                if (model.Card.Model.CardName == CardName.arrows)
                {
                    // Each of the three FSMs drives a single arrow along its matching ArrowPath
                    // child, ArrowPath1 to ArrowPath3.
                    fsms = GetComponents<PlayMakerFSM>();
                    for (int i = 0; i < 3; i++)
                    {
                        var arrowPath = tileRow.transform.FindChild("ArrowPath" + (i + 1)).gameObject;
                        // Arrow size is capped at 1, so tile 10 with scale 1.1 sets the arrows at
                        // 1.
                        var pScale = scale > 1 ? 1F : scale;

                        if (isEnemyTower)
                        {
                            // For the enemy side a negative x scale mirrors the path, and the end
                            // rotation and x offset are set to match that direction.
                            arrowPath.transform.localScale = new Vector3(-scale, arrowPath.transform.localScale.y,
                                arrowPath.transform.localScale.z);
                            arrowPath.transform.position = new Vector3(Mathf.Abs(arrowPath.transform.position.x),
                                arrowPath.transform.position.y, arrowPath.transform.position.z);
                            arrowPath.transform.rotation = new Quaternion(arrowPath.transform.rotation.x, 0,
                                arrowPath.transform.rotation.z, arrowPath.transform.rotation.w);
                            fsms[i].FsmVariables.FindFsmVector3("EndRotation").Value = new Vector3(0f, 0, 240);
                            fsms[i].FsmVariables.FindFsmFloat("PathOffsetX").Value = -0.3f;
                        }
                        else
                        {
                            arrowPath.transform.localScale = new Vector3(scale, arrowPath.transform.localScale.y,
                                arrowPath.transform.localScale.z);
                            arrowPath.transform.position = new Vector3(-Mathf.Abs(arrowPath.transform.position.x),
                                arrowPath.transform.position.y, arrowPath.transform.position.z);
                            arrowPath.transform.rotation = new Quaternion(arrowPath.transform.rotation.x, 0,
                                arrowPath.transform.rotation.z, arrowPath.transform.rotation.w);
                            fsms[i].FsmVariables.FindFsmVector3("EndRotation").Value = new Vector3(0f, 0, -80);
                            fsms[i].FsmVariables.FindFsmFloat("PathOffsetX").Value = 0.3f;
                        }

                        fsms[i].FsmVariables.FindFsmVector3("Scale").Value = new Vector3(pScale, pScale, pScale);
                        fsms[i].FsmVariables.FindFsmGameObject("Path").Value = arrowPath;
                        // This writes TileOrder to the main FSM, not to fsms[i], and does so once
                        // for each arrow.
                        playMakerFsm.FsmVariables.FindFsmInt("TileOrder").Value = 4 - tileRowNum;
                        fsms[i].SendEvent("Start");
                    }
                }

                initialized = true;
            }
            else
            {
                // Spell entries are left out, so the spell acts only on units.
                var characters =
                        CharactersList.characters.Where(t => t.Value.Card.Model.Type != CardType.Spell)
                            .Select(v => v.Value)
                            .ToList();
                timer += Time.deltaTime;
                foreach (var characterModel in characters)
                {
                    if (characterModel.TileRow == null)
                        continue;
                    // A unit counts only when it is on the other side (the caster's own side for
                    // rage, after the swap above) and in the same row.
                    if (model.CharacterType != characterModel.CharacterType &&
                        characterModel.CurrentTileRow == model.CurrentTileRow)
                    {
                        // When the stored tile is 0, Update leaves at once for this frame, so the
                        // timer reset at the end is skipped as well.
                        if (model.CurrentTile == 0) return;
                        // In range means within one tile either way: for tile 5, units on tiles 4,
                        // 5 and 6.
                        if (
                            characterModel.CurrentTile <= model.CurrentTile + 1 &&
                            characterModel.CurrentTile >= model.CurrentTile - 1)
                        {
                            switch (model.Card.Model.CardName)
                            {
                                case CardName.poison:
                                    // The timer advances once per frame and is shared by all
                                    // units in range, so each of them takes a tick every second.
                                    if (timer >= 1)
                                    {
                                        // Damage goes first to a halo, then to a shield, and only
                                        // then to hit points; each tick takes from one of these.
                                        if (characterModel.CurrentHalo > 0)
                                        {
                                            characterModel.CurrentHalo -= model.Card.Model.AreaDamage;
                                            // When the halo drops to zero or below, the halo
                                            // object is sent "Destroy".
                                            if (characterModel.CurrentHalo <= 0)
                                                characterModel.witch_halo.SendEvent("Destroy");
                                            characterModel.NotifyChange();
                                        }
                                        else if (characterModel.CurrentShield > 0)
                                        {
                                            // The shield takes damage by adding to ShieldDamaged,
                                            // and CurrentShield is checked right after; at zero or
                                            // below the shield-drop animation plays once at normal
                                            // speed, and the current animation is stored first.
                                            characterModel.ShieldDamaged += model.Card.Model.AreaDamage;
                                            if (characterModel.CurrentShield <= 0)
                                            {
                                                var skeletonAnimation = characterModel.CharacterObject.GetComponent<SkeletonAnimation>();
                                                characterModel.LastAnimation = skeletonAnimation.AnimationName;
                                                skeletonAnimation.state.CSetAnimation(characterModel, 0, "Shield_Drop",false);
                                                skeletonAnimation.timeScale = 1;
                                            }
                                            characterModel.NotifyChange();
                                        }
                                        else
                                        {
                                            characterModel.Damaged += model.Card.Model.AreaDamage;
                                            characterModel.NotifyChange();
                                        }
                                    }
                                    break;
                                case CardName.rage:
                                    // Rage is set again every frame while the unit is in range:
                                    // hit speed changes by minus 35% of its base and speed by plus
                                    // 35% of its troop speed, and EffectDuration goes back to
                                    // zero.
                                    characterModel.IsRaged = true;
                                    characterModel.AffectedHitSpeed = -characterModel.Card.Model.HitSpeed * 0.35f;
                                    characterModel.AffectedSpeed = characterModel.Card.Model.Speed.GetTroopSpeed() * 0.35f;
                                    characterModel.EffectDuration = 0;
                                    characterModel.NotifyChange();
                                    break;
                                case CardName.freeze:
                                    characterModel.IsFreezed = true;
                                    // Freeze gives the unit's material a cyan colour and a grey
                                    // "_Black" value; OnDestroy sets both back.
                                    characterModel.CharacterObject.GetComponent<MeshRenderer>().material
                                                        .SetColor("_Color",
                                                            new Color32(0, 244, 255, 255));

                                    characterModel.CharacterObject.GetComponent<MeshRenderer>().material
                .SetColor("_Black",
                    new Color32(105, 105, 105, 0));
                                    characterModel.NotifyChange();
                                    break;
                            }
                        }
                        else
                        {
                            // A unit in the same row that has left the three-tile window loses
                            // rage at once; freeze is not removed here.
                            switch (model.Card.Model.CardName)
                            {
                                case CardName.rage:
                                    characterModel.IsRaged = false;
                                    characterModel.AffectedHitSpeed = 0;
                                    characterModel.AffectedSpeed = 0;
                                    characterModel.EffectDuration = 0;
                                    characterModel.NotifyChange();
                                    break;
                            }

                        }
                    }
                }
                // The reset comes after the unit loop so every unit in range gets the same tick in
                // the frame the timer passes one second.
                if (timer >= 1)
                    timer = 0;
            }
        }
    }

    protected override void OnModelChanged()
    {
        // Keeps the spell's object at the model's position whenever the model changes.
        transform.position = model.Position;
    }

    /// <summary>
    /// Deals the spell's one-time damage for rocket, fire ball, arrows and lightning; other cards
    /// do nothing here.
    /// </summary>
    public void Hit()
    {
        // Reset on each call, so every strike starts with three lightning hits again.
        LightningHitCount = 0;
        if (model.Card.Model.CardName == CardName.rocket || model.Card.Model.CardName == CardName.fire_ball ||
            model.Card.Model.CardName == CardName.arrows || model.Card.Model.CardName == CardName.lightning)
        {
            var characters = CharactersList.GetList().Where(t => t.Card.Model.Type != CardType.Spell).ToList();
            // Units with the most current hit points come first, so lightning, limited to three
            // hits, strikes the three healthiest units in range.
            foreach (var characterModel in characters.OrderByDescending(h => h.CurrentHitPoint))
            {
                if (LightningHitCount >= 3) break;
                if (model.CharacterType != characterModel.CharacterType)
                {
                    if (characterModel.TileRow == null)
                        continue;
                    if (characterModel.CurrentTileRow == model.CurrentTileRow)
                    {
                        // Reach is measured only on x, from the target tile, against the card's
                        // Radius: with Radius 1.5, a unit 1.2 to the side is hit and one 2 to the
                        // side is not.
                        var distance = distanceX(characterModel.Position, model.Tile.transform.position);
                        if (distance <= model.Card.Model.Radius)
                        {
                            if (model.Card.Model.CardName == CardName.lightning) LightningHitCount++;
                            // Same order as the poison tick: halo, then shield, then hit points.
                            if (characterModel.CurrentHalo > 0)
                            {
                                characterModel.CurrentHalo -= model.Card.Model.AreaDamage;
                                if (characterModel.CurrentHalo <= 0)
                                    characterModel.witch_halo.SendEvent("Destroy");
                                characterModel.NotifyChange();
                            }

                            else if (characterModel.CurrentShield > 0)
                            {
                                characterModel.ShieldDamaged += model.Card.Model.AreaDamage;
                                if (characterModel.CurrentShield <= 0)
                                {
                                    var skeletonAnimation = characterModel.CharacterObject.GetComponent<SkeletonAnimation>();
                                    characterModel.LastAnimation = skeletonAnimation.AnimationName;
                                    skeletonAnimation.state.CSetAnimation(characterModel, 0, "Shield_Drop", false);
                                    skeletonAnimation.timeScale = 1;
                                }
                                characterModel.NotifyChange();
                            }
                            else
                            {
                                characterModel.Damaged += model.Card.Model.AreaDamage;
                                characterModel.NotifyChange();
                            }
                        }
                    }
                }
            }

            // At most one tower can be hit, and it takes CrownTowerDamage, not AreaDamage; this
            // local name hides the field.
            var towerModel = getTowerInRange(model.Card.Model.Radius);
            if (towerModel != null)
            {
                towerModel.Hitpoint -= model.Card.Model.CrownTowerDamage;
                towerModel.NotifyChange();
            }
        }
    }

    /// <summary>
    /// Returns the opposing tower when its point for the spell's row is within range on x, or null;
    /// lightning never reaches a tower.
    /// </summary>
    private TowerModel getTowerInRange(float range)
    {
        if (model.Card.Model.CardName == CardName.lightning) return null;

        Vector3 towerPos;
        TowerModel towerModel;
        // The stored side decides the target tower: FRIEND aims at the enemy tower and any other
        // value at the player's tower.
        if (model.CharacterType == CharacterType.FRIEND)
        {
            towerModel = enemyTowerModel;
        }
        else
        {
            towerModel = this.towerModel;
        }
        // Rows 1 to 3 each use their own tower point; any other row value uses the tower's general
        // Position.
        switch (model.CurrentTileRow)
        {
            case 1:
                towerPos = towerModel.Pos1;
                break;
            case 2:
                towerPos = towerModel.Pos2;
                break;
            case 3:
                towerPos = towerModel.Pos3;
                break;
            default:
                towerPos = towerModel.Position;
                break;
        }
        // Measured from the spell object's own position, not the tile: tower point x 8 and spell x
        // 6.5 give 1.5, in range when range is 2.
        var distance = distanceX(towerPos, transform.position);
        if (distance <= range)
            return towerModel;
        else
            return null;

    }

    /// <summary>
    /// Resizes each card's effect objects by multiplying their local scale, axis by axis, by the
    /// row's local scale; it relies on playMakerFsm and tileRow, which are set only during the
    /// first started Update.
    /// </summary>
    public void Scale()
    {
        if (model.Card.Model.CardName == CardName.rocket || model.Card.Model.CardName == CardName.fire_ball)
        {
            var projectile = playMakerFsm.FsmVariables.FindFsmGameObject("Projectile").Value;
            projectile.transform.localScale = new Vector3(projectile.transform.localScale.x * tileRow.transform.localScale.x,
                projectile.transform.localScale.y * tileRow.transform.localScale.y,
                projectile.transform.localScale.z * tileRow.transform.localScale.z);
        }
        if (model.Card.Model.CardName == CardName.poison)
        {
            var projectile = playMakerFsm.FsmVariables.FindFsmGameObject("Projectile").Value;
            projectile.transform.localScale = new Vector3(projectile.transform.localScale.x * tileRow.transform.localScale.x,
                projectile.transform.localScale.y * tileRow.transform.localScale.y,
                projectile.transform.localScale.z * tileRow.transform.localScale.z);
        }
        if (model.Card.Model.CardName == CardName.freeze)
        {
            // Freeze has three frost objects and three crack objects, named Freeze1 to Freeze3 and
            // Crack1 to Crack3, one for each frozen tile.
            for (var i = 1; i < 4; i++)
            {
                var frost = playMakerFsm.FsmVariables.FindFsmGameObject("Freeze" + i).Value;
                frost.transform.localScale = new Vector3(frost.transform.localScale.x * tileRow.transform.localScale.x,
                    frost.transform.localScale.y * tileRow.transform.localScale.y,
                    frost.transform.localScale.z * tileRow.transform.localScale.z);
                var crack = playMakerFsm.FsmVariables.FindFsmGameObject("Crack" + i).Value;
                crack.transform.localScale = new Vector3(crack.transform.localScale.x * tileRow.transform.localScale.x,
                    crack.transform.localScale.y * tileRow.transform.localScale.y,
                    crack.transform.localScale.z * tileRow.transform.localScale.z);
            }
        }
        if (model.Card.Model.CardName == CardName.rage)
        {
            var circle = playMakerFsm.FsmVariables.FindFsmGameObject("Circle1").Value;
            circle.transform.localScale = new Vector3(circle.transform.localScale.x * tileRow.transform.localScale.x,
                circle.transform.localScale.y * tileRow.transform.localScale.y,
                circle.transform.localScale.z * tileRow.transform.localScale.z);
            circle = playMakerFsm.FsmVariables.FindFsmGameObject("Circle2").Value;
            circle.transform.localScale = new Vector3(circle.transform.localScale.x * tileRow.transform.localScale.x,
                circle.transform.localScale.y * tileRow.transform.localScale.y,
                circle.transform.localScale.z * tileRow.transform.localScale.z);
            circle = playMakerFsm.FsmVariables.FindFsmGameObject("Circle3").Value;
            circle.transform.localScale = new Vector3(circle.transform.localScale.x * tileRow.transform.localScale.x,
                circle.transform.localScale.y * tileRow.transform.localScale.y,
                circle.transform.localScale.z * tileRow.transform.localScale.z);
        }
        if (model.Card.Model.CardName == CardName.arrows)
        {
            for (int i = 0; i < 3; i++)
            {
                // Arrows are not scaled here; each arrow FSM gets the row's x scale in ArrowScale
                // instead.
                fsms[i].FsmVariables.FindFsmFloat("ArrowScale").Value = tileRow.transform.localScale.x;
            }
        }
    }

    /// <summary>
    /// Removes rage and freeze from units of the other side that are still within one tile in the
    /// spell's row when the spell is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        var characters =
           CharactersList.characters.Where(t => t.Value.Card.Model.Type != CardType.Spell)
               .Select(v => v.Value).ToList();
        foreach (var characterModel in characters)
        {
            if (characterModel.TileRow == null)
                continue;
            if (model.CharacterType != characterModel.CharacterType &&
                characterModel.CurrentTileRow == model.CurrentTileRow &&
                characterModel.CurrentTile <= model.CurrentTile + 1 &&
                characterModel.CurrentTile >= model.CurrentTile - 1)
            {
                switch (model.Card.Model.CardName)
                {
                    case CardName.rage:
                        characterModel.IsRaged = false;
                        characterModel.AffectedHitSpeed = 0;
                        characterModel.AffectedSpeed = 0;
                        characterModel.EffectDuration = 0;
                        characterModel.NotifyChange();
                        break;
                    case CardName.freeze:
                        try
                        {
                            characterModel.CharacterObject.GetComponent<MeshRenderer>().material
                                .SetColor("_Color",Color.white);
                            characterModel.CharacterObject.GetComponent<MeshRenderer>().material
                        .SetColor("_Black",new Color(0,0,0,1));
                            characterModel.IsFreezed = false;
                            characterModel.NotifyChange();
                        }
                        catch (Exception)
                        {
                        }
                        break;
                }
            }
        }
        // The base teardown runs last, after the model is no longer needed.
        base.OnDestroy();
    }

    /// <summary>
    /// Distance on the x axis alone, ignoring y and z: (3, 5, 0) and (1, -2, 0) are 2 apart.
    /// </summary>
    private float distanceX(Vector3 position1, Vector3 position2)
    {
        return Mathf.Abs(position1.x - position2.x);
    }
}
