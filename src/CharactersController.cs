/*
 * Runs one battlefield unit, troop or building, from spawn to removal. It handles deployment,
 * target choice, walking, attack clips, damage and death. OnInitialize connects the unit to shared
 * singletons (CharactersObjects, PomeloScript, ValueUtility), registers its model in
 * CharactersList and builds its health and deploy bars. Update then runs the per-frame state
 * machine and ends with NotifyChange, which drives OnModelChanged to move the transform and
 * refresh the bar. An attack starts in Update, but the damage only lands when Spine fires the
 * clip's "attack" event in HandleEvent, which either calls Hit directly or launches a bullet FSM.
 * Damage is written into other units' models, halo first, then shield, then Damaged, and into
 * tower models.
 */
using Assets.Scripts.Utilities;
using CodeControl;
using DG.Tweening;
using EnergyBarToolkit;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharactersController :
  Controller<CharacterModel>,
  IPause
{
  /// <summary>
  /// Multiplier from seconds to deploy-bar units, so the bar's integer values keep sub-second
  /// steps. OnInitialize replaces the default from config. With 1000000, a 1.5 s deploy gives
  /// valueMax 1500000, and a 16 ms frame adds 16000.
  /// </summary>
  private int timeFactor = 1000000;
  /// <summary>
  /// Row scale factor, the current scale times 0.91 raised to (row - 1). Row 1 keeps x1, row 2 gets
  /// x0.91 and row 3 gets x0.8281. It also sets the health bar's vertical gap in OnModelChanged.
  /// </summary>
  private float scaleByRow = 1f;
  /// <summary>
  /// Inferno ticks per second. InfernoAttack fires one tick every 1/smoothValue seconds and divides
  /// each tick's damage by smoothValue, so the damage per second does not depend on this value.
  /// </summary>
  private int smoothValue = 10;
  /// <summary>
  /// Seconds the inferno ramp takes to reach full DamagePerSecond. The ramp length in ticks is this
  /// value times smoothValue.
  /// </summary>
  private int infernoIncreaseTime = 6;
  /// <summary>
  /// Divisor for the inferno's starting damage, which is DamagePerSecond / infernoMaxMin.
  /// </summary>
  private int infernoMaxMin = 20;
  /// <summary>
  /// Last nonzero animation speed. It is saved before a freeze sets the speed to zero, so a
  /// stretched attack clip gets its own rate back afterwards, not 1.
  /// </summary>
  private float temp_timescale = 1f;
  private bool pause;
  private bool initialized;
  private bool firstInit;
  private float characterHeight;
  public SkeletonAnimation skeletonAnimation;
  private float tileWidth;
  /// <summary>
  /// Starts as RIGHT to match an unrotated transform. The Direction setter only rotates when the
  /// value actually changes, so this starting value must match the prefab's pose.
  /// </summary>
  private Direction direction = Direction.RIGHT;
  /// <summary>
  /// End tile of this unit's row on the far side: tile 1 for enemies, tile 10 for players. Hit uses
  /// its position as the splash centre when an area attacker hits a tower.
  /// </summary>
  private GameObject lastTile;
  /// <summary>
  /// Non-spell units. Update and WitchHalo rebuild it; selectTarget and Hit read it, so a Hit fired
  /// by a later event uses the list from the last rebuild.
  /// </summary>
  private List<CharacterModel> characterModellist;
  /// <summary>
  /// True from the start of an attack clip until its "attack" Spine event arrives. While it is set,
  /// Update neither retargets nor moves the unit.
  /// </summary>
  private bool attacking;
  /// <summary>
  /// Attack cooldown. It counts down only on deployed frames, and a new attack may start once it
  /// reaches zero or less.
  /// </summary>
  private float attackTimer;
  private bool deployed;
  /// <summary>
  /// Remaining deploy seconds. The unit stays in its "place" phase while this is positive.
  /// </summary>
  private float deployTimer;
  private float lifeTimeInSecond;
  private TowerModel enemyTowerModel;
  private TowerModel playerTowerModel;
  /// <summary>
  /// Set by Hit for inferno_tower. While it is set, InfernoAttack deals ramping damage ticks on its
  /// own schedule. A freeze and every new target assignment clear it.
  /// </summary>
  private bool isInfernoAttack;
  private float infernoTimer;
  /// <summary>
  /// Number of ticks dealt to the current target. It indexes the inferno ramp, and selectTarget
  /// resets it whenever it assigns a target.
  /// </summary>
  private int infernoDamageCounter;
  /// <summary>
  /// Countdown to the witch's next halo. It is reset only after an ally gets a halo, so with no
  /// eligible ally the search repeats every frame.
  /// </summary>
  private float HaloTimer;
  /// <summary>
  /// LastDamaged holds model.Damaged from the previous OnModelChanged, so a rise can trigger a hit
  /// flash. ColorChanged stays true while a flash tween runs and blocks a second flash.
  /// </summary>
  private float LastDamaged;
  private bool ColorChanged;
  /// <summary>
  /// Anchor children, found by name in OnInitialize. Each one stays null when the prefab lacks it.
  /// They give bullet start points, and AttackPos also gives the melee reach in isInMeleeDamage.
  /// </summary>
  private GameObject AttackPos;
  private GameObject AttackPosAirFar;
  private GameObject AttackPosAirClose;
  private MeshRenderer meshRenderer;
  /// <summary>
  /// Set after the first started Update computes the sorting order. Without it, characterCounter
  /// would be incremented every frame.
  /// </summary>
  private bool isCharacterReOrdered;
  /// <summary>
  /// FSM of the last bullet this unit launched. Update keeps it so it can send "RemoveParticle"
  /// when the unit has no target.
  /// </summary>
  private PlayMakerFSM playMakerFSM;
  /// <summary>
  /// Seconds of unbroken walking for prince and dark_prince. At 2 s, walk switches to the charge
  /// run. Attacks, idling and stopping reset it to zero.
  /// </summary>
  private float DashTimer;
  /// <summary>
  /// When true, the next attack first pushes overlapping units apart through MoveCharacter. Every
  /// attack attempt clears it.
  /// </summary>
  private bool needSetPosition;
  private GameObject DeployTimeEnergybar;
  private EnergyBar deployEnergyBar;
  private GameObject battleMenu;
  private GameObject PlayerHitPoint;
  private GameObject EnemyHitPoint;
  private ProEnergyBar energyBar;
  /// <summary>
  /// True until hitpoints first drop below the card maximum. At that point OnModelChanged moves and
  /// shows the level icon once.
  /// </summary>
  private bool ShowEnergybar;

  /// <summary>
  /// Turns the transform 180 degrees about its up axis only when the value changes, so setting the
  /// same value every frame does nothing. walk moves along the local x axis, so the turn also
  /// reverses the walking direction. The model's Direction is kept equal to this one.
  /// </summary>
  public Direction Direction
  {
    get
    {
      return this.direction;
    }
    set
    {
      if (this.direction == value)
        return;
      this.transform.RotateAround(this.transform.position, this.transform.up, 180f);
      this.direction = value;
      this.model.Direction = value;
    }
  }

  /// <summary>
  /// Pause and Resume implement IPause. Pause stops Update at its first check and halts the Spine
  /// clip. Resume sets the clip speed to 1, not to any earlier stretched rate.
  /// </summary>
  public void Pause()
  {
    this.pause = true;
    this.skeletonAnimation.timeScale = 0.0f;
  }

  public void Resume()
  {
    this.pause = false;
    this.skeletonAnimation.timeScale = 1f;
  }

  /// <summary>
  /// Threat score, written to model.Danger on every living frame. It grows with speed, hitpoints,
  /// range and damage, and shrinks with the tile distance to the opposing tower's anchor in this
  /// row and with the hit interval.
  /// </summary>
  public float Danger()
  {
    // Spells keep speed 0 and so score 0. Buildings use a fixed speed of 1.
    float speed = 0.0f;
    if (this.model.Card.Model.Type == CardType.Troop)
    {
      speed = EnumValues.GetTroopSpeed(this.model.Card.Model.Speed);
    }
    else if (this.model.Card.Model.Type == CardType.Building)
      speed = 1f;
    TowerModel towerModel = this.model.CharacterType == CharacterType.PLAYER ? this.enemyTowerModel : this.playerTowerModel;
    float x;
    // Each row has its own tower anchor, and rows outside 1 to 3 fall back to the tower's
    // Position. isTowerInRange and HandleEvent use the same mapping.
    switch (this.model.CurrentTileRow)
    {
      case 1:
        x = towerModel.Pos1.x;
        break;
      case 2:
        x = towerModel.Pos2.x;
        break;
      case 3:
        x = towerModel.Pos3.x;
        break;
      default:
        x = towerModel.Position.x;
        break;
    }
    // Distance in tiles, measured on x only. For example, 6 world units at tileWidth 1.5 gives 4
    // tiles.
    float tileDistance = this.distanceX(new Vector3(x, this.transform.position.y, 0.0f), this.transform.position) / this.tileWidth;
    // Example: speed 1, 4 tiles, 600 HP, range 1, damage 100 and HitSpeed 1.5 give 1/4 x 600 x 1 x
    // 100 / 1.5 = 10000.
    return (float) ((double) speed / (double) tileDistance * (double) this.model.CurrentHitPoint * (double) this.model.Card.Model.RangeTile * (double) this.model.Card.Model.Damage / (double) this.model.Card.Model.HitSpeed);
  }

  /// <summary>
  /// Works in two parts. The top part runs on every call: it sets up anchors and deploy time and
  /// registers the model. The part after the firstInit guard runs once per controller and applies
  /// the row scale, the team-specific setup and both bars.
  /// </summary>
  protected override void OnInitialize()
  {
    // Config values replace the field defaults before anything reads them. InfernoDamage,
    // InfernoAttack and the deploy bar all depend on them.
    this.infernoIncreaseTime = ValueUtility.Instance.Config.GamePlayVariables.CharactersController_infernoIncreaseTime;
    this.infernoMaxMin = ValueUtility.Instance.Config.GamePlayVariables.CharactersController_infernoMaxMin;
    this.smoothValue = ValueUtility.Instance.Config.GamePlayVariables.CharactersController_smoothValue;
    this.timeFactor = ValueUtility.Instance.Config.GamePlayVariables.CharactersController_timeFactor;
    this.gameObject.SetActive(true);
    this.model.CharacterObject = this.gameObject;
    if (this.DeployTimeEnergybar == null)
      this.DeployTimeEnergybar = CharactersObjects.Instance.DeployEnergyBar;
    if (this.model.CharacterType == CharacterType.ENEMY)
    {
      if (this.EnemyHitPoint == null)
        this.EnemyHitPoint = CharactersObjects.Instance.EnemyEnergyBar;
    }
    else if (this.PlayerHitPoint == null)
      this.PlayerHitPoint = CharactersObjects.Instance.PlayerEnergyBar;
    // FindChild gives null for a missing child, so .gameObject throws and the empty catch leaves
    // that anchor null.
    try
    {
      this.AttackPos = this.transform.FindChild("AttackPos").gameObject;
    }
    catch (Exception)
    {
    }
    try
    {
      this.AttackPosAirFar = this.transform.FindChild("AttackPosAirFar").gameObject;
    }
    catch (Exception)
    {
    }
    try
    {
      this.AttackPosAirClose = this.transform.FindChild("AttackPosAirClose").gameObject;
    }
    catch (Exception)
    {
    }
    this.battleMenu = CharactersObjects.Instance.BattleMenu;
    this.needSetPosition = false;
    this.playerTowerModel = CharactersObjects.Instance.levelController.PlayerTowerModel.Model;
    this.enemyTowerModel = CharactersObjects.Instance.levelController.EnemyTowerModel.Model;
    if (this.model.Card.Model.Type == CardType.Building)
      this.lifeTimeInSecond = this.model.Card.Model.Hitpoint / this.model.Card.Model.Lifetime;
    // For enemy units while the AI is off, the deploy time is reduced by the time already passed
    // since LocalTime. Example: DeployTime 1, GameTimer 10.4 and LocalTime 10.0 give 0.6 s. If the
    // gap is larger than DeployTime, the result is negative and the first started Update skips
    // deployment.
    if (!PomeloScript.Instance.IsAIActive && this.model.CharacterType == CharacterType.ENEMY)
    {
      this.deployTimer = this.model.Card.Model.DeployTime - (PomeloScript.Instance.GameTimer - this.model.LocalTime);
      Debug.LogWarning("Char: " + this.model.Card.Model.CardName + " DP Time:" + this.model.Card.Model.DeployTime + " G Time:" + PomeloScript.Instance.GameTimer + " LC Time:" + this.model.LocalTime + " NDP Time:" + this.deployTimer);
    }
    else
      this.deployTimer = this.model.Card.Model.DeployTime;
    this.skeletonAnimation = this.GetComponent<SkeletonAnimation>();
    // Starts at 0.5 while the unit deploys. Update sets it to 1 when the deploy bar is destroyed.
    this.skeletonAnimation.skeleton.a = 0.5f;
    // Spine events drive both attack resolution and end-of-clip transitions; see HandleEvent.
    this.skeletonAnimation.state.Event += new Spine.AnimationState.TrackEntryEventDelegate(this.HandleEvent);
    this.skeletonAnimation.timeScale = 1f;
    this.DashTimer = 0.0f;
    this.transform.position = this.model.Position;
    this.meshRenderer = this.transform.GetComponent<MeshRenderer>();
    // Temporary order. The first started Update replaces it with an order based on row and slot.
    this.meshRenderer.sortingOrder = 10000;
    // Height from the rendered bounds. It places the health bar and sets bullet aim, halo size and
    // the death effect's height.
    this.model.Height = this.meshRenderer.bounds.size.y;
    // Keyed by the GameObject instance id; OnDestroy removes the same key.
    CharactersList.characters.Add(this.gameObject.GetInstanceID(), this.model);
    // Recomputes the shared isCheating flag from the number of registered units on every
    // initialization. The flag then decides below whether an enemy unit gets its bonus.
    if (CharactersList.characters.Count >= PomeloScript.Instance.CharactersCount && PomeloScript.Instance.isExtremeActive)
      PomeloScript.Instance.isCheating = true;
    else
      PomeloScript.Instance.isCheating = false;
    // Everything below runs only once per controller.
    if (this.initialized || this.firstInit)
      return;
    this.firstInit = true;
    // For flying units, calls Position.Set with y raised by 0.5 and then notifies.
    if (this.model.Card.Model.Flight)
    {
      this.model.Position.Set(this.model.Position.x, this.model.Position.y + 0.5f, this.model.Position.z);
      this.model.NotifyChange();
    }
    // Example: localScale 1 on row 3 gives 1 x 0.91^2 = 0.8281, applied evenly on all three axes.
    this.scaleByRow = (float) ((double) this.transform.localScale.x * (double) Mathf.Pow(0.91f, (float) (this.model.CurrentTileRow - 1)));
    this.transform.localScale = new Vector3(this.scaleByRow, this.scaleByRow, this.scaleByRow);
    // An enemy whose setup runs while isCheating is set gets +10% card Hitpoint and Damage,
    // rounded down. For example, 600 becomes 660 and 75 becomes 82 (floor of 7.5 is 7).
    if (this.model.CharacterType == CharacterType.ENEMY)
    {
      this.lastTile = TilesObjects.Instance.GetTile(this.model.CurrentTileRow, 1);
      if (PomeloScript.Instance.isCheating)
      {
        int hitpointBonus = Mathf.FloorToInt(this.model.Card.Model.Hitpoint * 0.1f);
        this.model.Card.Model.Hitpoint += hitpointBonus;
        int damageBonus = Mathf.FloorToInt(this.model.Card.Model.Damage * 0.1f);
        this.model.Card.Model.Damage += damageBonus;
      }
    }
    else
      this.lastTile = TilesObjects.Instance.GetTile(this.model.CurrentTileRow, 10);
    // Row 1 uses row1TileWidth, row 2 uses row2TileWidth and any other row uses row3TileWidth.
    // Every tile-based range and tile number depends on this value.
    this.tileWidth = this.model.CurrentTileRow != 1 ? (this.model.CurrentTileRow != 2 ? CharactersObjects.Instance.levelController.row3TileWidth : CharactersObjects.Instance.levelController.row2TileWidth) : CharactersObjects.Instance.levelController.row1TileWidth;
    this.scaleByRow = (float) ((double) this.transform.localScale.x * (double) Mathf.Pow(0.91f, (float) (this.model.CurrentTileRow - 1)));
    // Health bar from the team's prefab. The level sprite loads asynchronously by card level and
    // is assigned whenever the load completes.
    if (this.model.CharacterType == CharacterType.PLAYER)
    {
      GameObject instance = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) this.PlayerHitPoint);
      this.energyBar = instance.GetComponent<ProEnergyBar>();
      AsyncUtils.LoadResAsync<Sprite>(this, "Sprites/CardLevels/spr_blue_level" + this.model.Card.Model.Level, spr => this.energyBar.LevelSprite.sprite = spr);
    }
    else
    {
      GameObject instance = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) this.EnemyHitPoint);
      this.energyBar = instance.GetComponent<ProEnergyBar>();
      AsyncUtils.LoadResAsync<Sprite>(this, "Sprites/CardLevels/spr_red_level" + this.model.Card.Model.Level, spr => this.energyBar.LevelSprite.sprite = spr);
    }
    this.ShowEnergybar = true;
    this.energyBar.MinValue = 0.0f;
    // The bar runs from 0 to card Hitpoint, after any bonus above. OnModelChanged compares against
    // the same maximum.
    this.energyBar.MaxValue = this.model.Card.Model.Hitpoint;
    // Deploy bar, parented under the battle menu and set to follow this unit through the main
    // camera. It fills in Update from 0 towards deployTimer x timeFactor.
    GameObject deployBar = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) this.DeployTimeEnergybar, this.battleMenu.transform);
    this.deployEnergyBar = deployBar.GetComponent<EnergyBar>();
    EnergyBarFollowObject barFollow = this.deployEnergyBar.GetComponent<EnergyBarFollowObject>();
    barFollow.followObject = this.gameObject;
    barFollow.worldCamera.reference = UnityEngine.Camera.main.gameObject;
    this.deployEnergyBar.valueMin = 0.0f;
    this.deployEnergyBar.valueMax = (int) ((double) this.deployTimer * (double) this.timeFactor);
    this.deployEnergyBar.ChangeValueCurrent(0.0f);
    this.initialized = true;
  }

  /// <summary>
  /// Runs the unit's per-frame logic. The inferno tick, the witch halo and the tile update run
  /// before the deploy check, so they also run during deployment.
  /// </summary>
  private void Update()
  {
    if (this.model == null || this.pause)
      return;
    // A unit whose model has not started stands idle. DashTimer is reset so a prince does not
    // carry charge time into the fight.
    if (!this.model.Start)
    {
      if (this.hasAnimation("idle"))
      {
        this.skeletonAnimation.state.CSetAnimation(this.model, 0, "idle", false);
        this.skeletonAnimation.timeScale = 1f;
        this.DashTimer = 0.0f;
      }
      return;
    }
    this.InfernoAttack();
    if (this.initialized)
      this.WitchHalo();
    // Moves the unit's SceneModel tile entry when its tile number changes.
    this.SetProTileNumber();
    // One-time draw order by row and slot, so nearer rows draw over farther ones. A building on
    // row 1 gets ((3-1)x3+1)x2000+23 = 14023; on row 3 it gets 2023.
    if (!this.isCharacterReOrdered)
    {
      int sortingOrder = 0;
      if (this.model.Card.Model.Type == CardType.Building)
      {
        sortingOrder = ((3 - this.model.CurrentTileRow) * 3 + 1) * 2000 + 23;
        this.meshRenderer.sortingOrder = sortingOrder;
        this.energyBar.BackgroundSprite.sortingOrder = sortingOrder;
        this.energyBar.SliderSprite.sortingOrder = sortingOrder + 1;
        this.energyBar.LevelSprite.sortingOrder = sortingOrder + 2;
      }
      else
      {
        // Slot index (row-1)x3 + PosInTile-1 gives slots 0 to 8. Each new arrival in a slot draws
        // 50 higher than the one before it. Example, row 1, PosInTile 2, first arrival: index 1,
        // ((2x3)+2)x2000 + 1x50 + 25 = 16075.
        int counterIndex = (this.model.CurrentTileRow - 1) * 3 + this.model.PosInTile - 1;
        CharactersObjects.Instance.levelController.characterCounter[counterIndex]++;
        sortingOrder = ((3 - this.model.CurrentTileRow) * 3 + this.model.PosInTile) * 2000 + CharactersObjects.Instance.levelController.characterCounter[counterIndex] * 50 + 25;
        this.meshRenderer.sortingOrder = sortingOrder;
        this.energyBar.BackgroundSprite.sortingOrder = sortingOrder;
        this.energyBar.SliderSprite.sortingOrder = sortingOrder + 1;
        this.energyBar.LevelSprite.sortingOrder = sortingOrder + 2;
      }
      // Child sprites sit 20 below the body. The bar parts sit at +0, +1 and +2, so background,
      // slider and level icon stack in that order.
      foreach (SpriteRenderer childSprite in this.gameObject.GetComponentsInChildren<SpriteRenderer>())
        childSprite.sortingOrder = sortingOrder - 20;
      this.isCharacterReOrdered = true;
    }
    if (this.pause)
    {
      this.skeletonAnimation.timeScale = 0.0f;
    }
    else
    {
      // Notifies every frame, so OnModelChanged keeps the transform on the model position.
      this.model.isActive = true;
      this.model.NotifyChange();
      // Deploy phase. The timer counts down and the bar grows by deltaTime x timeFactor to match
      // its scaled maximum. "place" starts once if the skeleton has it, and its "end" event starts
      // StartWarp.
      if ((double) (this.deployTimer -= Time.deltaTime) > 0.0)
      {
        this.deployEnergyBar.valueCurrent += (int) ((double) Time.deltaTime * (double) this.timeFactor);
        if (this.hasAnimation("place") && this.skeletonAnimation.AnimationName != "place")
        {
          this.skeletonAnimation.state.CSetAnimation(this.model, 0, "place", false);
          this.skeletonAnimation.timeScale = 1f;
          this.DashTimer = 0.0f;
        }
      }
      else
      {
        // The first deployed frame destroys the deploy bar and sets skeleton.a to 1. Unity
        // compares a destroyed object equal to null, so this does not repeat on later frames.
        if (this.deployEnergyBar != null)
        {
          UnityEngine.Object.Destroy(this.deployEnergyBar.gameObject);
          this.skeletonAnimation.skeleton.a = 1f;
        }
        this.attackTimer -= Time.deltaTime;
        // Saves the running speed before a freeze sets it to zero, so unfreezing restores the
        // attack-rate speed.
        if (this.skeletonAnimation.timeScale != 0.0f)
          this.temp_timescale = this.skeletonAnimation.timeScale;
        if (this.model.IsFreezed)
        {
          this.skeletonAnimation.timeScale = 0.0f;
          this.isInfernoAttack = false;
        }
        else
        {
          this.skeletonAnimation.timeScale = this.temp_timescale;
        }
        if (this.model != null && this.model.Card.Model != null)
        {
          // Death path. If "death" is already playing, Update waits for that clip's "end" event,
          // which calls DeathDamage. Returning here also skips the NotifyChange at the end.
          if (this.model.CurrentHitPoint <= 0.0)
          {
            if (this.skeletonAnimation.AnimationName == "death")
              return;
            // Clears the victim's own target, so it retargets instead of aiming at this dying
            // unit.
            if (this.model.Target != null && this.model.Target.GetType() == typeof(CharacterModel))
              (this.model.Target as CharacterModel).Target = null;
            if (this.gameObject != null)
            {
              try
              {
                // Death effect at mid-height, chosen by Structure. The sorting order is set on the
                // object GetEtCetera returns before it is cloned, so the clone draws just above
                // this unit. Any exception in this block is swallowed.
                Vector3 position = new Vector3(this.model.Position.x, this.model.Position.y + this.model.Height / 2f, this.model.Position.z);
                GameObject eCetera = CharactersObjects.Instance.GetEtCetera(this.model.Card.Model.Structure == CharacterStructure.Blood ? EtCeteras.DeathBlood : EtCeteras.DeathMechanical);
                eCetera.GetComponent<Renderer>().sortingOrder = this.meshRenderer.sortingOrder + 1;
                GameObject instance = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) eCetera, position, Quaternion.identity);
                instance.SetActive(true);
                instance.GetComponent<PlayMakerFSM>().SendEvent("Destroy");
              }
              catch (Exception)
              {
              }
            }
            this.model.Target = null;
            this.attackTimer = 0.0f;
            this.attacking = false;
            // lava_hound leaves a clone of the lava_pup card at the same level, spawned through
            // CreateCharacter at this unit's position, row and team.
            if (this.model.Card.Model.CardName == CardName.lava_hound)
            {
              CardModel cardModel = ValueUtility.Instance.Config.CardsConfig.AllCards.Where(c => c.CardName == CardName.lava_pup && c.Level == this.model.Card.Model.Level).FirstOrDefault();
              CharacterModel model = new CharacterModel();
              model.Card = new ModelRef<CardModel>(cardModel.Clone());
              model.CharacterType = this.model.CharacterType;
              model.TileRow = this.model.TileRow;
              model.Position = this.model.Position;
              this.CreateCharacter(model, this.model.CharacterObject.transform.parent.transform);
            }
            // giant_skeleton and balloon play "death" and finish in DeathDamage when it ends.
            // Every other unit is deleted now and plays "animation" if it has one.
            if (this.model.Card.Model.CardName == CardName.giant_skeleton || this.model.Card.Model.CardName == CardName.balloon)
            {
              if (this.hasAnimation("death"))
              {
                this.skeletonAnimation.state.CSetAnimation(this.model, 0, "death", false);
                this.skeletonAnimation.timeScale = 1f;
              }
            }
            else
            {
              this.model.Delete();
              if (this.hasAnimation("animation"))
              {
                this.skeletonAnimation.state.CSetAnimation(this.model, 0, "animation", false);
                this.skeletonAnimation.timeScale = 1f;
                this.DashTimer = 0.0f;
              }
            }
          }
          else
          {
            // Living path. Danger is refreshed and the non-spell list rebuilt before target
            // choice, and before any Hit that a later event triggers.
            this.model.Danger = this.Danger();
            this.characterModellist = CharactersList.GetList().Where(t => t.Card.Model.Type != CardType.Spell).ToList();
            // While an attack clip is running, nothing below runs: the unit holds still until the
            // "attack" event clears the flag.
            if (!this.attacking)
            {
              if (this.model.Card.Model.Type == CardType.Troop)
              {
                // May keep, replace or clear the target, and may fall back to the opposing tower.
                this.selectTarget(this.model.Card.Model.RangeTile);
                bool targetInRange = false;
                // The attack check uses the card's real RangeTile, while target choice widens a
                // range of 1 to 2. So a melee unit acquires a target at 2 tiles and walks until it
                // is within 1.
                if (this.model.Target != null)
                {
                  if (this.model.Target.GetType() == typeof(CharacterModel))
                  {
                    targetInRange = this.isInRange((CharacterModel) this.model.Target, this.model.Card.Model.RangeTile);
                  }
                  else
                  {
                    targetInRange = this.isTowerInRange((float) this.model.Card.Model.RangeTile);
                  }
                }
                // Starting an attack: face the target (by x for units, towards the far side for
                // towers), restart the cooldown and pick the clip.
                if ((double) this.attackTimer <= 0.0 && targetInRange)
                {
                  if (this.model.Target is CharacterModel)
                  {
                    if ((double) this.model.Position.x < (double) (this.model.Target as CharacterModel).Position.x)
                    {
                      this.Direction = Direction.RIGHT;
                    }
                    else
                    {
                      this.Direction = Direction.LEFT;
                    }
                  }
                  else if (this.model.CharacterType == CharacterType.PLAYER)
                  {
                    this.Direction = Direction.RIGHT;
                  }
                  else
                  {
                    this.Direction = Direction.LEFT;
                  }
                  // The slow is added to the interval. For example, HitSpeed 1.2 with an ice slow
                  // of 0.42 gives 1.62 s.
                  this.attackTimer = this.model.Card.Model.HitSpeed + this.model.AffectedHitSpeed;
                  this.attacking = true;
                  string attackAnimationName = this.getAttackAnimationName();
                  // Push-apart step. The push distance is the x offset of the anchor that matches
                  // the chosen clip. It only applies to a target that flies the same way as this
                  // unit and stands within that distance on either side.
                  if (this.needSetPosition)
                  {
                    float x = 0.0f;
                    if (attackAnimationName == "attack_air_far")
                      x = this.AttackPosAirFar.transform.localPosition.x;
                    else if (attackAnimationName == "attack_air_close")
                      x = this.AttackPosAirClose.transform.localPosition.x;
                    else
                      x = this.AttackPos.transform.localPosition.x;
                    if (this.model.Target is CharacterModel)
                    {
                      if ((this.model.Target as CharacterModel).Card.Model.Flight == this.model.Card.Model.Flight)
                      {
                        x = Mathf.Abs(x);
                        CharacterModel model = this.model.Target as CharacterModel;
                        if ((double) (this.model.Position.x - x) < (double) model.Position.x && (double) model.Position.x < (double) (this.model.Position.x + x))
                        {
                          // The target is moved only when it is not a building and its card has
                          // fewer hitpoints than this unit's card; otherwise this unit moves.
                          if (model.Card.Model.Type == CardType.Building || this.model.Card.Model.Hitpoint <= model.Card.Model.Hitpoint)
                            this.MoveCharacter(this.model, x);
                          else
                            this.MoveCharacter(model, x);
                        }
                      }
                    }
                    this.needSetPosition = false;
                  }
                  if (this.hasAnimation(attackAnimationName))
                  {
                    // For baby_dragon, minions, lava_hound and lava_pup, the clip is stretched to
                    // fill HitSpeed. For example, a 1.2 s clip with HitSpeed 1.5 gives timeScale
                    // 0.8.
                    float animationEnd = this.skeletonAnimation.state.CSetAnimation(this.model, 0, attackAnimationName, false).AnimationEnd;
                    if (this.model.Card.Model.CardName == CardName.baby_dragon || this.model.Card.Model.CardName == CardName.minions || this.model.Card.Model.CardName == CardName.lava_hound || this.model.Card.Model.CardName == CardName.lava_pup)
                    {
                      this.skeletonAnimation.timeScale = animationEnd / this.model.Card.Model.HitSpeed;
                    }
                  }
                  else
                  {
                    Debug.Log(this.model.Card.Model.CardName + " have not animation " + attackAnimationName);
                    // No clip, so no "attack" event will clear the flag.
                    this.attacking = false;
                  }
                  this.DashTimer = 0.0f;
                }
                else
                {
                  // No attack this frame, so decide whether to walk and which way to face.
                  this.needSetPosition = false;
                  if (this.model.Target != null)
                  {
                    if (this.model.Target is CharacterModel)
                    {
                      if ((double) this.model.Position.x < (double) (this.model.Target as CharacterModel).Position.x)
                      {
                        this.Direction = Direction.RIGHT;
                      }
                      else
                      {
                        this.Direction = Direction.LEFT;
                      }
                      // Walks only while the target is more than 3/4 of a tile away in x and out
                      // of range. With tileWidth 1.2, the unit stops within 0.9 units even if the
                      // range check fails.
                      if ((double) Mathf.Abs((this.model.Target as CharacterModel).Position.x - this.model.Position.x) > (double) this.tileWidth * 3.0 / 4.0 && !this.isInRange(this.model.Target as CharacterModel, this.model.Card.Model.RangeTile))
                      {
                        this.walk(EnumValues.GetTroopSpeed(this.model.Card.Model.Speed) + this.model.AffectedSpeed);
                      }
                      else
                        this.DashTimer = 0.0f;
                    }
                    else
                    {
                      // Tower target: stop when in range, otherwise walk. Facing is then set
                      // towards the far side.
                      if (this.isTowerInRange((float) this.model.Card.Model.RangeTile))
                      {
                        this.DashTimer = 0.0f;
                      }
                      else
                      {
                        this.walk(EnumValues.GetTroopSpeed(this.model.Card.Model.Speed) + this.model.AffectedSpeed);
                      }
                      if (this.model.CharacterType == CharacterType.PLAYER)
                      {
                        this.Direction = Direction.RIGHT;
                      }
                      else
                      {
                        this.Direction = Direction.LEFT;
                      }
                    }
                  }
                  else
                  {
                    // No target: tell the last bullet to drop its particle, face forward and walk.
                    if (this.playMakerFSM != null)
                      this.playMakerFSM.SendEvent("RemoveParticle");
                    if (this.model.CharacterType == CharacterType.PLAYER)
                    {
                      this.Direction = Direction.RIGHT;
                    }
                    else
                    {
                      this.Direction = Direction.LEFT;
                    }
                    this.walk(EnumValues.GetTroopSpeed(this.model.Card.Model.Speed) + this.model.AffectedSpeed);
                  }
                }
              }
              else if (this.model.Card.Model.Type == CardType.Building)
              {
                // Buildings never move. They add to CurentLifeTime and attack whenever the
                // cooldown is done and selectTarget left a target.
                this.selectTarget(this.model.Card.Model.RangeTile);
                this.model.CurentLifeTime += Time.deltaTime;
                if ((double) this.attackTimer <= 0.0 && this.model.Target != null)
                {
                  if (this.model.Target is CharacterModel)
                  {
                    if ((double) this.model.Position.x < (double) (this.model.Target as CharacterModel).Position.x)
                    {
                      this.Direction = Direction.RIGHT;
                    }
                    else
                    {
                      this.Direction = Direction.LEFT;
                    }
                  }
                  else if (this.model.CharacterType == CharacterType.PLAYER)
                  {
                    this.Direction = Direction.RIGHT;
                  }
                  else
                  {
                    this.Direction = Direction.LEFT;
                  }
                  this.attackTimer = this.model.Card.Model.HitSpeed + this.model.AffectedHitSpeed;
                  // Units with a shield use clips whose names start with "Shield_".
                  string str = string.Empty;
                  if ((double) this.model.CurrentShield > 0.0)
                  {
                    str = "Shield_";
                  }
                  else
                  {
                    str = string.Empty;
                  }
                  if (this.hasAnimation(str + "attack_ground"))
                  {
                    float animationEnd = this.skeletonAnimation.state.CSetAnimation(this.model, 0, str + "attack_ground", false).AnimationEnd;
                    if (this.model.Card.Model.CardName == CardName.baby_dragon || this.model.Card.Model.CardName == CardName.minions || this.model.Card.Model.CardName == CardName.lava_hound || this.model.Card.Model.CardName == CardName.lava_pup)
                    {
                      this.skeletonAnimation.timeScale = animationEnd / this.model.Card.Model.HitSpeed;
                    }
                  }
                  else if (this.hasAnimation(str + "attack"))
                  {
                    float animationEnd = this.skeletonAnimation.state.CSetAnimation(this.model, 0, str + "attack", false).AnimationEnd;
                    if (this.model.Card.Model.CardName == CardName.baby_dragon || this.model.Card.Model.CardName == CardName.minions || this.model.Card.Model.CardName == CardName.lava_hound || this.model.Card.Model.CardName == CardName.lava_pup)
                    {
                      this.skeletonAnimation.timeScale = animationEnd / this.model.Card.Model.HitSpeed;
                    }
                  }
                  // attacking is set only when a clip exists, because only a clip can fire the
                  // "attack" event that clears it.
                  this.attacking = this.hasAnimation(str + "attack_ground") || this.hasAnimation(str + "attack");
                  this.DashTimer = 0.0f;
                }
              }
            }
          }
        }
      }
      // Notifies after all changes, so OnModelChanged sees the final position and hitpoints.
      // Exceptions thrown by listeners are swallowed.
      try
      {
        this.model.NotifyChange();
      }
      catch (Exception)
      {
      }
    }
  }

  /// <summary>
  /// Runs on every model notification. It moves the transform, updates the health bar's value and
  /// position, and flashes the body on new damage.
  /// </summary>
  protected override void OnModelChanged()
  {
    this.transform.position = this.model.Position;
    if (this.initialized)
    {
      this.energyBar.Value = this.model.CurrentHitPoint;
      this.scaleByRow = (float) ((double) this.transform.localScale.x * (double) Mathf.Pow(0.91f, (float) (this.model.CurrentTileRow - 1)));
      // Places the bar above the head at y + Height + 0.18 x scaleByRow.
      this.energyBar.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + this.model.Height + 0.18f * this.scaleByRow, this.transform.position.z);
      // On first damage, the level icon slides outward by half the background width plus the icon
      // width, right for enemies and left for players, and becomes opaque. ShowEnergybar stops
      // this from repeating.
      if ((double) this.model.CurrentHitPoint < (double) this.model.Card.Model.Hitpoint && this.ShowEnergybar)
      {
        float levelOffset = this.energyBar.BackgroundSprite.bounds.size.x / 2f + this.energyBar.LevelSprite.bounds.size.x;
        if (this.energyBar.IsEnemy)
        {
          this.energyBar.LevelTransform.localPosition = new Vector3(this.energyBar.LevelTransform.localPosition.x + levelOffset, this.energyBar.LevelTransform.localPosition.y, this.energyBar.LevelTransform.localPosition.z);
        }
        else
        {
          this.energyBar.LevelTransform.localPosition = new Vector3(this.energyBar.LevelTransform.localPosition.x - levelOffset, this.energyBar.LevelTransform.localPosition.y, this.energyBar.LevelTransform.localPosition.z);
        }
        Color levelColor = this.energyBar.LevelSprite.color;
        levelColor.a = 1f;
        this.energyBar.LevelSprite.color = levelColor;
        this.ShowEnergybar = false;
      }
    }
    // Hit flash: tween "_Black" to the team colour over 0.06 s, then back to black, or to grey
    // with zero alpha if frozen, and then allow the next flash. LastDamaged updates on every call,
    // so damage taken during a flash does not queue another one.
    if ((double) this.model.Damaged > (double) this.LastDamaged && !this.ColorChanged)
    {
      this.ColorChanged = true;
      Tweener flash = this.meshRenderer.material.DOColor(this.model.CharacterType != CharacterType.ENEMY ? new Color32(0, 70, 150, 255) : new Color32(150, 0, 0, 255), "_Black", 0.06f);
      flash.OnComplete(() => this.meshRenderer.material.DOColor(!this.model.IsFreezed ? new Color32(0, 0, 0, 255) : new Color32(105, 105, 105, 0), "_Black", 0.06f).OnComplete(() => this.ColorChanged = false));
    }
    this.LastDamaged = this.model.Damaged;
  }

  /// <summary>
  /// Applies one swing. Each victim loses its halo first, otherwise its shield, otherwise takes
  /// Damaged; Hit never writes CurrentHitPoint. With isRunning set, the first damage uses
  /// DamageWithCharge and clears the flag, so in a splash only the first unit hit takes charge
  /// damage.
  /// </summary>
  public void Hit()
  {
    if (this.model.Target == null)
      return;
    if (this.model.Target is CharacterModel)
    {
      CharacterModel target1 = this.model.Target as CharacterModel;
      if (this.model.Card.Model == null || target1.Card.Model == null)
        return;
      // Splash covers every opposing non-spell unit in the same TileRow that this card can target.
      // Melee (RangeTile 1) uses the AttackPos reach; other ranges use a 1-tile radius around the
      // target's position.
      if (this.model.Card.Model.IsAreaDamage)
      {
        if (this.characterModellist.Count > 0)
        {
          foreach (CharacterModel characterModel1 in this.characterModellist)
          {
            if (this.model.CharacterType != characterModel1.CharacterType)
            {
              if (this.model.TileRow == characterModel1.TileRow && this.isInTarget(characterModel1))
              {
                bool inDamage = false;
                if (this.model.Card.Model.RangeTile == 1)
                {
                  inDamage = this.isInMeleeDamage(characterModel1);
                }
                else
                {
                  inDamage = this.isInImpactDamage(characterModel1, target1.Position, 1f);
                }
                if (inDamage)
                {
                  // ice_wizard slows each victim it hits: hit interval +35% and speed -35%, with
                  // EffectDuration 1. For example, HitSpeed 1.2 gets +0.42.
                  if (this.model.Card.Model.CardName == CardName.ice_wizard)
                  {
                    characterModel1.AffectedHitSpeed = characterModel1.Card.Model.HitSpeed * 0.35f;
                    characterModel1.AffectedSpeed = -EnumValues.GetTroopSpeed(characterModel1.Card.Model.Speed) * 0.35f;
                    characterModel1.EffectDuration = 1f;
                  }
                  if ((double) characterModel1.CurrentHalo > 0.0)
                  {
                    if (this.model.isRunning)
                    {
                      this.model.isRunning = false;
                      characterModel1.CurrentHalo -= this.model.Card.Model.DamageWithCharge;
                    }
                    else
                    {
                      characterModel1.CurrentHalo -= (float) this.model.Card.Model.Damage;
                    }
                    // A broken halo ends its particle through the "Destroy" event.
                    if ((double) characterModel1.CurrentHalo <= 0.0)
                      characterModel1.witch_halo.SendEvent("Destroy");
                    characterModel1.NotifyChange();
                  }
                  else if ((double) characterModel1.CurrentShield > 0.0)
                  {
                    if (this.model.isRunning)
                    {
                      this.model.isRunning = false;
                      characterModel1.ShieldDamaged += this.model.Card.Model.DamageWithCharge;
                    }
                    else
                    {
                      characterModel1.ShieldDamaged += (float) this.model.Card.Model.Damage;
                    }
                    // When the shield breaks, the current clip name is saved and "Shield_Drop"
                    // plays. That clip's "end" event resumes the saved clip without the prefix.
                    if ((double) characterModel1.CurrentShield <= 0.0)
                    {
                      SkeletonAnimation component = characterModel1.CharacterObject.GetComponent<SkeletonAnimation>();
                      characterModel1.LastAnimation = component.AnimationName;
                      component.state.CSetAnimation(characterModel1, 0, "Shield_Drop", false);
                      component.timeScale = 1f;
                    }
                    characterModel1.NotifyChange();
                  }
                  else
                  {
                    if (this.model.isRunning)
                    {
                      this.model.isRunning = false;
                      characterModel1.Damaged += this.model.Card.Model.DamageWithCharge;
                    }
                    else
                    {
                      characterModel1.Damaged += (float) this.model.Card.Model.Damage;
                    }
                    characterModel1.NotifyChange();
                  }
                }
              }
            }
          }
        }
      }
      else if (this.model.Card.Model.CardName == CardName.inferno_tower)
      {
        this.isInfernoAttack = true;
      }
      else
      {
        if ((double) target1.CurrentHalo > 0.0)
        {
          if (this.model.isRunning)
          {
            this.model.isRunning = false;
            target1.CurrentHalo -= this.model.Card.Model.DamageWithCharge;
          }
          else
          {
            target1.CurrentHalo -= (float) this.model.Card.Model.Damage;
          }
          if ((double) target1.CurrentHalo <= 0.0)
            target1.witch_halo.SendEvent("Destroy");
          target1.NotifyChange();
        }
        else if ((double) target1.CurrentShield > 0.0)
        {
          if (this.model.isRunning)
          {
            this.model.isRunning = false;
            target1.ShieldDamaged += this.model.Card.Model.DamageWithCharge;
          }
          else
          {
            target1.ShieldDamaged += (float) this.model.Card.Model.Damage;
          }
          if ((double) target1.CurrentShield <= 0.0)
          {
            SkeletonAnimation component = target1.CharacterObject.GetComponent<SkeletonAnimation>();
            target1.LastAnimation = component.AnimationName;
            component.state.CSetAnimation(target1, 0, "Shield_Drop", false);
            component.timeScale = 1f;
          }
          target1.NotifyChange();
        }
        else
        {
          if (this.model.isRunning)
          {
            this.model.isRunning = false;
            target1.Damaged += this.model.Card.Model.DamageWithCharge;
          }
          else
          {
            target1.Damaged += (float) this.model.Card.Model.Damage;
          }
          target1.NotifyChange();
        }
      }
    }
    else
    {
      // Tower target: area cards first splash units around lastTile, then the tower is damaged. In
      // this branch, melee splash uses isInRange.
      if (this.model.Target.GetType() != typeof(TowerModel))
        return;
      TowerModel target = this.model.Target as TowerModel;
      if (this.model.Card.Model.IsAreaDamage && this.characterModellist.Count > 0)
      {
        foreach (CharacterModel characterModel in this.characterModellist)
        {
          if (this.model.CharacterType != characterModel.CharacterType)
          {
            if (this.model.TileRow == characterModel.TileRow && this.isInTarget(characterModel))
            {
              bool inDamage = false;
              if (this.model.Card.Model.RangeTile == 1)
              {
                inDamage = this.isInRange(characterModel, this.model.Card.Model.RangeTile);
              }
              else
              {
                inDamage = this.isInImpactDamage(characterModel, this.lastTile.transform.position, 1f);
              }
              if (inDamage)
              {
                if (this.model.Card.Model.CardName == CardName.ice_wizard)
                {
                  characterModel.AffectedHitSpeed = characterModel.Card.Model.HitSpeed * 0.35f;
                  characterModel.AffectedSpeed = -EnumValues.GetTroopSpeed(characterModel.Card.Model.Speed) * 0.35f;
                  characterModel.EffectDuration = 1f;
                }
                if ((double) characterModel.CurrentHalo > 0.0)
                {
                  if (this.model.isRunning)
                  {
                    this.model.isRunning = false;
                    characterModel.CurrentHalo -= this.model.Card.Model.DamageWithCharge;
                  }
                  else
                  {
                    characterModel.CurrentHalo -= (float) this.model.Card.Model.Damage;
                  }
                  if ((double) characterModel.CurrentHalo <= 0.0)
                    characterModel.witch_halo.SendEvent("Destroy");
                  characterModel.NotifyChange();
                }
                else if ((double) characterModel.CurrentShield > 0.0)
                {
                  if (this.model.isRunning)
                  {
                    this.model.isRunning = false;
                    characterModel.ShieldDamaged += this.model.Card.Model.DamageWithCharge;
                  }
                  else
                  {
                    characterModel.ShieldDamaged += (float) this.model.Card.Model.Damage;
                  }
                  if ((double) characterModel.CurrentShield <= 0.0)
                  {
                    SkeletonAnimation component = characterModel.CharacterObject.GetComponent<SkeletonAnimation>();
                    characterModel.LastAnimation = component.AnimationName;
                    component.state.CSetAnimation(characterModel, 0, "Shield_Drop", false);
                    component.timeScale = 1f;
                  }
                  characterModel.NotifyChange();
                }
                else
                {
                  if (this.model.isRunning)
                  {
                    this.model.isRunning = false;
                    characterModel.Damaged += this.model.Card.Model.DamageWithCharge;
                  }
                  else
                  {
                    characterModel.Damaged += (float) this.model.Card.Model.Damage;
                  }
                  characterModel.NotifyChange();
                }
              }
            }
          }
        }
      }
      if (this.model.Card.Model.CardName == CardName.inferno_tower)
      {
        this.isInfernoAttack = true;
      }
      else
      {
        // Melee attackers (RangeTile 1 or less) spawn the TowerHit effect at AttackPos, with order
        // 5 set on the object GetEtCetera returns.
        if (this.model.Card.Model.RangeTile <= 1)
        {
          try
          {
            GameObject eCetera = CharactersObjects.Instance.GetEtCetera(EtCeteras.TowerHit);
            eCetera.GetComponent<Renderer>().sortingOrder = 5;
            GameObject instance = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) eCetera, this.AttackPos.transform.position, Quaternion.identity);
            instance.SetActive(true);
            instance.GetComponent<PlayMakerFSM>().SendEvent("Destroy");
          }
          catch (Exception)
          {
          }
        }
        // Towers lose Hitpoint directly, with no halo or shield layer.
        if (this.model.isRunning)
        {
          this.model.isRunning = false;
          target.Hitpoint -= (float) this.model.Card.Model.DamageWithCharge;
        }
        else
        {
          target.Hitpoint -= (float) this.model.Card.Model.Damage;
        }
        target.NotifyChange();
      }
    }
  }

  /// <summary>
  /// Spine event callback. "attack" resolves the current swing; "end" finishes Shield_Drop, death
  /// and place clips. Other events are ignored.
  /// </summary>
  private void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
  {
    if (e.Data.Name == "attack")
    {
      // Cleared first, so the unit can act next frame even when it has no target.
      this.attacking = false;
      if (this.model.Target == null)
        return;
      // Ranged cards and balloon launch a bullet; melee calls Hit right away.
      if (this.model.Card.Model.RangeTile > 1 || this.model.Card.Model.CardName == CardName.balloon)
      {
        GameObject bulletPrefab = CharactersObjects.Instance.GetBullets(this.model.Card.Model.BulletName);
        GameObject instance = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) bulletPrefab, CharactersObjects.Instance.levelController.BulletsParent);
        instance.SetActive(true);
        this.playMakerFSM = instance.GetComponent<PlayMakerFSM>();
        // A bullet without an FSM keeps its spawned state and gets no settings.
        if (this.playMakerFSM == null)
          return;
        Vector3 pos;
        // The start point follows the clip: air clips use their own anchors, and ground or any
        // other clip, including "Shield_" ones, uses AttackPos.
        if (this.skeletonAnimation.AnimationName == "attack_ground")
        {
          pos = this.AttackPos.transform.position;
        }
        else
        {
          if (this.skeletonAnimation.AnimationName == "attack_air_far")
          {
            pos = this.AttackPosAirFar.transform.position;
          }
          else
          {
            if (this.skeletonAnimation.AnimationName == "attack_air_close")
              pos = this.AttackPosAirClose.transform.position;
            else
              pos = this.AttackPos.transform.position;
          }
        }
        this.playMakerFSM.FsmVariables.FindFsmVector3("PosStart").Value = pos;
        Vector3 posEnd;
        if (this.model.Target.GetType() == typeof(CharacterModel))
        {
          CharacterModel target = this.model.Target as CharacterModel;
          Vector3 position = target.Position;
          // inferno_tower and tesla aim above the target's position by half of this unit's own
          // Height for ground targets, or a third of it for flying ones.
          if (this.model.Card.Model.CardName == CardName.inferno_tower || this.model.Card.Model.CardName == CardName.tesla)
          {
            if (this.model == null || target == null || target.Card == null || target.Card.Model == null)
              return;
            if (!target.Card.Model.Flight)
            {
              position.y += this.model.Height / 2f;
            }
            else
            {
              position.y += this.model.Height / 3f;
            }
          }
          else
          {
            // Other cards: a ground clip fires level at muzzle height; any other clip aims half of
            // this unit's Height above the target.
            if (this.skeletonAnimation.AnimationName == "attack_ground")
            {
              position.y = pos.y;
            }
            else
            {
              position.y += this.model.Height / 2f;
            }
          }
          posEnd = new Vector3(position.x, position.y, position.z);
        }
        else
        {
          TowerModel target = this.model.Target as TowerModel;
          Vector3 towerPos;
          switch (this.model.CurrentTileRow)
          {
            case 1:
              towerPos = target.Pos1;
              break;
            case 2:
              towerPos = target.Pos2;
              break;
            case 3:
              towerPos = target.Pos3;
              break;
            default:
              towerPos = target.Position;
              break;
          }
          // Tower target: aim at the row anchor's x and z, at muzzle height.
          posEnd = new Vector3(towerPos.x, pos.y, towerPos.z);
        }
        this.playMakerFSM.FsmVariables.FindFsmVector3("PosEnd").Value = posEnd;
        // Bullets draw one row band higher: row 1 gives 10x2000-1 = 19999 and row 3 gives 7999.
        int sortingOrder = ((4 - this.model.CurrentTileRow) * 3 + 1) * 2000;
        this.playMakerFSM.FsmVariables.FindFsmInt("SortingOrder").Value = sortingOrder - 1;
        // Flight time is the horizontal gap divided by BulletSpeed. For example, 3 units at 6
        // gives 0.5 s.
        this.playMakerFSM.FsmVariables.FindFsmFloat("Duration").Value = Mathf.Abs(pos.x - posEnd.x) / this.model.Card.Model.BulletSpeed;
        this.playMakerFSM.FsmVariables.FindFsmGameObject("Parent").Value = this.gameObject;
        this.SetAttackDirection(this.playMakerFSM, pos, posEnd);
        this.playMakerFSM.SendEvent("Start");
      }
      else
        this.Hit();
    }
    else
    {
      if (e.Data.Name != "end")
        return;
      // Resumes the saved clip without its prefix, so "Shield_walk" becomes "walk".
      if (this.skeletonAnimation.AnimationName == "Shield_Drop")
      {
        this.skeletonAnimation.state.CSetAnimation(this.model, 0, this.model.LastAnimation.Replace("Shield_", string.Empty), false);
        this.skeletonAnimation.timeScale = 1f;
      }
      else
      {
        if (this.skeletonAnimation.AnimationName == "death")
        {
          this.DeathDamage();
        }
        else
        {
          if (this.skeletonAnimation.AnimationName != "place")
            return;
          this.StartCoroutine(this.StartWarp());
        }
      }
    }
  }

  /// <summary>
  /// Waits deployTimer seconds, read when the wait begins. Then it sends the unit's own FSM to
  /// TargetPosition raised by half its height. Travel time is the x gap / 11, so 5.5 units takes
  /// 0.5 s, and it draws 2 above the body.
  /// </summary>
  private IEnumerator StartWarp()
  {
    yield return new WaitForSeconds(this.deployTimer);
    PlayMakerFSM warp = this.gameObject.GetComponent<PlayMakerFSM>();
    warp.FsmVariables.FindFsmVector3("PosEnd").Value = new Vector3(this.model.TargetPosition.x, this.model.TargetPosition.y + this.meshRenderer.bounds.size.y / 2f, this.model.TargetPosition.z);
    warp.FsmVariables.FindFsmFloat("Duration").Value = Mathf.Abs(this.model.TargetPosition.x - this.model.Position.x) / 11f;
    warp.FsmVariables.FindFsmInt("SortingOrder").Value = this.meshRenderer.sortingOrder + 2;
    warp.SendEvent("Start");
  }

  /// <summary>
  /// Moves the model to TargetPosition without notifying. The next notification from Update moves
  /// the transform there.
  /// </summary>
  public void Appear()
  {
    this.model.Position = this.model.TargetPosition;
  }

  /// <summary>
  /// Death burst for units that play "death". It loads an impact particle named after the card and
  /// damages nearby opposing units. If the unit died on the last tile before a tower, the tower
  /// takes DeathDamage as well. Then the model is deleted and "animation" plays.
  /// </summary>
  private void DeathDamage()
  {
    GameObject original = Resources.Load<GameObject>("Prefabs/Particles/par_" + this.model.Card.Model.CardName + "_impact");
    GameObject instance = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) original, this.model.CharacterObject.transform.position, new Quaternion());
    PlayMakerFSM component = instance.GetComponent<PlayMakerFSM>();
    component.FsmVariables.FindFsmInt("SortingOrder").Value = this.meshRenderer.sortingOrder;
    component.SendEvent("Start");
    List<CharacterModel> list = CharactersList.GetList().Where(t => t.Card.Model.Type != CardType.Spell).ToList();
    foreach (CharacterModel target1 in list)
    {
      if (this.model.CharacterType != target1.CharacterType)
      {
        if (target1 == null || this.model == null)
          continue;
        // Reaches opposing units in the same CurrentTileRow within 1.5 world units in x, not
        // tiles. Damage goes to halo, then shield, then Damaged, with no charge bonus.
        if (target1.CurrentTileRow == this.model.CurrentTileRow && (double) this.distanceX(target1.Position, this.model.Position) <= 1.5)
        {
          if ((double) target1.CurrentHalo > 0.0)
          {
            target1.CurrentHalo -= (float) this.model.Card.Model.DeathDamage;
            if ((double) target1.CurrentHalo <= 0.0)
              target1.witch_halo.SendEvent("Destroy");
            target1.NotifyChange();
          }
          else if ((double) target1.CurrentShield > 0.0)
          {
            target1.ShieldDamaged += (float) this.model.Card.Model.DeathDamage;
            if ((double) target1.CurrentShield <= 0.0)
            {
              SkeletonAnimation component1 = target1.CharacterObject.GetComponent<SkeletonAnimation>();
              target1.LastAnimation = component1.AnimationName;
              component1.state.CSetAnimation(target1, 0, "Shield_Drop", false);
              component1.timeScale = 1f;
            }
            target1.NotifyChange();
          }
          else
          {
            target1.Damaged += (float) this.model.Card.Model.DeathDamage;
            target1.NotifyChange();
          }
        }
      }
    }
    // A tower is only hit by a player unit that died on tile 10 or an enemy unit that died on tile
    // 1.
    if (this.model.CharacterType == CharacterType.PLAYER)
    {
      if (this.model.CurrentTile == 10)
      {
        this.enemyTowerModel.Hitpoint -= (float) this.model.Card.Model.DeathDamage;
        this.enemyTowerModel.NotifyChange();
      }
    }
    else
    {
      if (this.model.CharacterType == CharacterType.ENEMY)
      {
        if (this.model.CurrentTile == 1)
        {
          this.playerTowerModel.Hitpoint -= (float) this.model.Card.Model.DeathDamage;
          this.playerTowerModel.NotifyChange();
        }
      }
    }
    this.model.Delete();
    if (!this.hasAnimation("animation"))
      return;
    this.skeletonAnimation.state.CSetAnimation(this.model, 0, "animation", false);
    this.skeletonAnimation.timeScale = 1f;
    this.DashTimer = 0.0f;
  }

  /// <summary>
  /// Sets the bullet's orientation per card, based on facing. Cards not listed here keep the FSM's
  /// defaults.
  /// </summary>
  public void SetAttackDirection(PlayMakerFSM playMakerFSM, Vector3 attackPos, Vector3 posEnd)
  {
    if (this.model.Card.Model.CardName == CardName.musketeer || this.model.Card.Model.CardName == CardName.cannon || this.model.Card.Model.CardName == CardName.xbow)
    {
      if (this.Direction == Direction.RIGHT)
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 0.0f, 0.0f);
      else
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 180f, 0.0f);
    }
    else if (this.model.Card.Model.CardName == CardName.archers)
    {
      // archers tilt the arrow by 15 degrees, and the tilt goes back to 0 for ground shots.
      if (this.Direction == Direction.RIGHT)
      {
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 0.0f, 0.0f);
        playMakerFSM.FsmVariables.FindFsmVector3("Angle").Value = new Vector3(0.0f, 0.0f, 15f);
      }
      else
      {
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 180f, 0.0f);
        playMakerFSM.FsmVariables.FindFsmVector3("Angle").Value = new Vector3(0.0f, 0.0f, 15f);
      }
      if (!(this.skeletonAnimation.AnimationName == "attack_ground"))
        return;
      playMakerFSM.FsmVariables.FindFsmVector3("Angle").Value = new Vector3(0.0f, 0.0f, 0.0f);
    }
    else if (this.model.Card.Model.CardName == CardName.bomber || this.model.Card.Model.CardName == CardName.mortar)
    {
      // The bomber and mortar arc is scaled to the share of range used. For example, 2.5 tiles out
      // of a range of 5 gives PathScale 0.5.
      float distance = Mathf.Abs(attackPos.x - posEnd.x);
      float tileIndex = distance / this.tileWidth;
      float pathScale = tileIndex / this.model.Card.Model.RangeTile;
      playMakerFSM.FsmVariables.FindFsmVector3("PathScale").Value = new Vector3(pathScale, pathScale, pathScale);
      if (this.Direction == Direction.RIGHT)
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 0.0f, 0.0f);
      else
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 180f, 0.0f);
    }
    else if (this.model.Card.Model.CardName == CardName.balloon)
    {
      // balloon scales its arc the same way, with its own tilted rotations.
      float distance = Mathf.Abs(attackPos.x - posEnd.x);
      float tileIndex = distance / this.tileWidth;
      float pathScale = tileIndex / this.model.Card.Model.RangeTile;
      playMakerFSM.FsmVariables.FindFsmVector3("PathScale").Value = new Vector3(pathScale, pathScale, pathScale);
      if (this.Direction == Direction.RIGHT)
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 0.0f, 25f);
      else
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 180f, 155f);
    }
    else if (this.model.Card.Model.CardName == CardName.sparky)
    {
      if (this.Direction == Direction.RIGHT)
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, 90f, 0.0f);
      else
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(0.0f, -90f, 0.0f);
    }
    else
    {
      if (this.model.Card.Model.CardName != CardName.baby_dragon)
        return;
      if (this.Direction == Direction.RIGHT)
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(-200f, -90f, 0.0f);
      else
        playMakerFSM.FsmVariables.FindFsmVector3("Rotation").Value = new Vector3(-200f, 90f, 0.0f);
    }
  }

  /// <summary>
  /// Runs every frame while isInfernoAttack is set. A tick fires once infernoTimer passes
  /// 1/smoothValue (0.1 s at 10), and the timer resets to zero, so any extra time past the
  /// threshold is dropped.
  /// </summary>
  private void InfernoAttack()
  {
    if (!this.isInfernoAttack)
      return;
    if ((double) (this.infernoTimer += Time.deltaTime) < (double) (1f / (float) this.smoothValue))
      return;
    this.infernoTimer = 0.0f;
    // The timer restarts even when there is no target, so no tick is saved up.
    if (this.model.Target == null)
      return;
    if (this.model.Target is CharacterModel)
    {
      CharacterModel target = this.model.Target as CharacterModel;
      if (this.model.Card.Model == null || target.Card.Model == null)
        return;
      // A halo tick takes the full card Damage and does not advance the ramp. Shield, health and
      // tower ticks take InfernoDamage / smoothValue and each advances the counter by one.
      if ((double) target.CurrentHalo > 0.0)
      {
        target.CurrentHalo -= (float) this.model.Card.Model.Damage;
        if ((double) target.CurrentHalo <= 0.0)
          target.witch_halo.SendEvent("Destroy");
        target.NotifyChange();
      }
      else if ((double) target.CurrentShield > 0.0)
      {
        target.ShieldDamaged += (float) ((double) this.InfernoDamage(this.infernoDamageCounter++) / (double) this.smoothValue);
        if ((double) target.CurrentShield <= 0.0)
        {
          SkeletonAnimation component = target.CharacterObject.GetComponent<SkeletonAnimation>();
          target.LastAnimation = component.AnimationName;
          component.state.CSetAnimation(target, 0, "Shield_Drop", false);
          component.timeScale = 1f;
        }
        target.NotifyChange();
      }
      else
      {
        target.Damaged += (float) ((double) this.InfernoDamage(this.infernoDamageCounter++) / (double) this.smoothValue);
        target.NotifyChange();
      }
    }
    else
    {
      if (this.model.Target.GetType() != typeof(TowerModel))
        return;
      TowerModel target = this.model.Target as TowerModel;
      target.Hitpoint -= (float) ((double) this.InfernoDamage(this.infernoDamageCounter++) / (double) this.smoothValue);
      target.NotifyChange();
    }
  }

  /// <summary>
  /// Witch only: once HaloTimer runs out, gives one nearby ally a halo. The halo absorbs damage
  /// before the ally's shield, and the witch spawns its particle.
  /// </summary>
  private void WitchHalo()
  {
    if (this.model.Card.Model.CardName != CardName.witch)
      return;
    if ((double) (this.HaloTimer -= Time.deltaTime) > 0.0)
      return;
    this.characterModellist = CharactersList.GetList().Where(t => t.Card.Model.Type != CardType.Spell).ToList();
    // Takes the first ally in list order that is on the same team, is not this unit, shares the
    // TileRow, is in range and has no halo.
    CharacterModel ally = this.characterModellist.Where(ch => ch.CharacterType == this.model.CharacterType && ch != this.model && this.model.TileRow == ch.TileRow && this.isInRange(ch, this.model.Card.Model.RangeTile) && ch.CurrentHalo <= 0.0).FirstOrDefault();
    if (ally == null)
      return;
    this.HaloTimer = this.model.Card.Model.HaloHitspeed;
    // HaloTimer has already restarted when this type check runs.
    if (ally.GetType() != typeof(CharacterModel))
      return;
    ally.CurrentHalo = this.model.Card.Model.HaloHitpoint;
    SpriteRenderer sizeReference = CharactersObjects.Instance.SizeRefrence.GetComponent<SpriteRenderer>();
    Vector3 haloPosition = new Vector3(ally.CharacterObject.transform.position.x, ally.CharacterObject.transform.position.y + ally.Height / 2f, ally.CharacterObject.transform.position.z);
    GameObject haloPrefab = CharactersObjects.Instance.GetBullets(BulletsName.par_witch_halo);
    GameObject halo = (GameObject) UnityEngine.Object.Instantiate((UnityEngine.Object) haloPrefab, haloPosition, new Quaternion(), ally.CharacterObject.transform);
    halo.SetActive(true);
    ally.witch_halo = halo.GetComponent<PlayMakerFSM>();
    ally.witch_halo.FsmVariables.FindFsmInt("SortingOrder").Value = ally.CharacterObject.GetComponent<MeshRenderer>().sortingOrder + 5;
    // The halo scales with the ally: Scale = ally height / size-reference sprite height, so 1.2 /
    // 0.6 gives 2.
    ally.witch_halo.FsmVariables.FindFsmFloat("Scale").Value = ally.Height / ((Renderer) sizeReference).bounds.size.y;
    ally.witch_halo.SendEvent("Start");
  }

  /// <summary>
  /// Linear ramp from DamagePerSecond / infernoMaxMin up to DamagePerSecond over
  /// infernoIncreaseTime x smoothValue ticks. With 6, 10 and 20 and DPS 400, the ramp runs over 60
  /// ticks: tick 0 gives 20, tick 30 gives 20 + 30x380/60 = 210, and tick 60 or later gives 400.
  /// The caller divides each result by smoothValue.
  /// </summary>
  private float InfernoDamage(int count)
  {
    int rampStep = count < this.infernoIncreaseTime * this.smoothValue ? count : this.infernoIncreaseTime * this.smoothValue;
    float minDamage = this.model.Card.Model.DamagePerSecond / this.infernoMaxMin;
    float maxDamage = this.model.Card.Model.DamagePerSecond;
    return (float) ((double) minDamage + (double) (rampStep * (maxDamage - minDamage)) / (double) (this.infernoIncreaseTime * this.smoothValue));
  }

  /// <summary>
  /// Tweens the model's x by moveAmount over 1 s. On tile 1 the move is positive and on tile 10 it
  /// is negative. In between, a unit facing RIGHT moves negative and any other moves positive, so
  /// it goes against its facing.
  /// </summary>
  private void MoveCharacter(CharacterModel character, float moveAmount)
  {
    if (character.CurrentTile != 1)
    {
      if (character.CurrentTile == 10)
      {
        moveAmount = -moveAmount;
      }
      else if (character.Direction == Direction.RIGHT)
      {
        moveAmount = -moveAmount;
      }
    }
    DOTween.To(() => character.Position.x, x => character.Position = new Vector3(x, character.Position.y, character.Position.z), character.Position.x + moveAmount, 1f);
    this.needSetPosition = false;
  }

  /// <summary>
  /// Starting rage sets both Affected modifiers to zero. Starting freeze sets the shader's "_Color"
  /// to white and "_Black" to opaque black. Both then notify.
  /// </summary>
  public void StartSpellEffect(CardName cardName)
  {
    switch (cardName)
    {
      case CardName.rage:
        this.model.AffectedHitSpeed = 0.0f;
        this.model.AffectedSpeed = 0.0f;
        this.model.NotifyChange();
        break;
      case CardName.freeze:
        this.meshRenderer.material.SetColor("_Color", Color.white);
        this.meshRenderer.material.SetColor("_Black", new Color(0.0f, 0.0f, 0.0f, 1f));
        this.model.NotifyChange();
        break;
    }
  }

  /// <summary>
  /// Stopping rage writes a 35% shorter hit interval and a 35% speed bonus. Stopping freeze sets
  /// the colour values shown below. Both then notify.
  /// </summary>
  public void StopSpellEffect(CardName cardName)
  {
    switch (cardName)
    {
      case CardName.rage:
        this.model.AffectedHitSpeed = -this.model.Card.Model.HitSpeed * 0.35f;
        this.model.AffectedSpeed = EnumValues.GetTroopSpeed(this.model.Card.Model.Speed) * 0.35f;
        this.model.NotifyChange();
        break;
      case CardName.freeze:
        this.meshRenderer.material.SetColor("_Color", new Color32(0, 244, 255, 255));
        this.meshRenderer.material.SetColor("_Black", new Color32(105, 105, 105, 0));
        this.model.NotifyChange();
        break;
    }
  }

  /// <summary>
  /// Moves the unit forward one frame and keeps the walk or run clip playing, switching clip only
  /// when the name differs.
  /// </summary>
  private void walk(float speed)
  {
    // Being stuck or frozen stops movement for this call. IsStucked is cleared here, so it lasts
    // one call unless it is set again.
    if (this.model.IsStucked || this.model.IsFreezed)
    {
      speed = 0.0f;
      this.model.IsStucked = false;
    }
    string str = string.Empty;
    if ((double) this.model.CurrentShield > 0.0)
    {
      str = "Shield_";
    }
    else
    {
      str = string.Empty;
    }
    // Charge: DashTimer grows while walking. After 2 s at positive speed, isRunning is set, the
    // base speed is added again (twice the base when there are no modifiers) and the run clip
    // plays. isRunning makes the next Hit use DamageWithCharge.
    if (this.model.Card.Model.CardName == CardName.dark_prince || this.model.Card.Model.CardName == CardName.prince)
    {
      this.DashTimer += Time.deltaTime;
      if ((double) this.DashTimer >= 2.0 && (double) speed > 0.0)
      {
        this.model.isRunning = true;
        speed += EnumValues.GetTroopSpeed(this.model.Card.Model.Speed);
        if (this.skeletonAnimation.AnimationName != str + "run")
        {
          this.skeletonAnimation.state.CSetAnimation(this.model, 0, str + "run", true);
          this.skeletonAnimation.timeScale = 1f;
        }
      }
      else if (this.skeletonAnimation.AnimationName != str + "walk")
      {
        this.skeletonAnimation.state.CSetAnimation(this.model, 0, str + "walk", true);
        this.skeletonAnimation.timeScale = 1f;
      }
    }
    else
    {
      if (this.skeletonAnimation.AnimationName != str + "walk")
      {
        this.skeletonAnimation.state.CSetAnimation(this.model, 0, str + "walk", true);
        this.skeletonAnimation.timeScale = 1f;
      }
    }
    // Translate works in local space, so the 180-degree turn in Direction makes the same positive
    // speed move left. Distance is speed/5 per second, so speed 1.5 moves 0.3 units a second. The
    // model then takes the new position.
    this.transform.Translate(new Vector3(speed / 5f * Time.deltaTime, 0.0f, 0.0f));
    this.model.Position = this.transform.position;
  }

  /// <summary>
  /// Linear scan by exact, case-sensitive name. Update calls it several times per frame.
  /// </summary>
  private bool hasAnimation(string animationName)
  {
    foreach (Spine.Animation animation in this.skeletonAnimation.skeleton.data.animations)
    {
      if (animationName == animation.name)
        return true;
    }
    return false;
  }

  /// <summary>
  /// Keeps a living character target that is still in range, and always keeps a tower target once
  /// one is set. Otherwise it picks again among units and falls back to the tower when one is in
  /// range. A range of 1 is widened to 2 for target choice.
  /// </summary>
  private void selectTarget(int rangeTile)
  {
    rangeTile = rangeTile != 1 ? rangeTile : 2;
    if (this.model.Target != null)
    {
      if (this.model.Target is CharacterModel)
      {
        CharacterModel target = this.model.Target as CharacterModel;
        if ((double) target.CurrentHitPoint > 0.0 && this.isInRange(target, rangeTile))
          return;
      }
      if (this.model.Target.GetType() == typeof(TowerModel))
        return;
    }
    CharacterModel selected = null;
    if (this.characterModellist != null && this.characterModellist.Count > 0)
    {
      // Candidates are opposing units in the same row, in range, alive and valid to target.
      // Because of the ordering, ties favour higher Damage. A candidate replaces the current pick
      // when it is closer to this unit than the pick is.
      foreach (CharacterModel candidate in this.characterModellist.Where(x => x.CurrentTileRow == this.model.CurrentTileRow).OrderByDescending(x => x.Card.Model.Damage))
      {
        if (candidate != null && candidate.Card.Model != null && candidate.CharacterType != this.model.CharacterType && this.isInTarget(candidate))
        {
          float distance = this.distanceX(this.model.Position, candidate.Position);
          if (this.isInRange(candidate, rangeTile) && candidate.CurrentHitPoint > 0.0)
          {
            if (selected == null)
            {
              selected = candidate;
            }
            else
            {
              float selectedDistance = this.distanceX(this.model.Position, selected.Position);
              if (distance < selectedDistance)
                selected = candidate;
            }
          }
        }
      }
    }
    // Assigns even null, which drops the old target. Every target assignment restarts the inferno
    // ramp.
    this.model.Target = selected;
    if (this.model.Target != null)
    {
      this.infernoDamageCounter = 0;
      this.isInfernoAttack = false;
    }
    // The tower is chosen only when no unit qualifies and the tower is in range.
    if (this.model.Target != null || !this.isTowerInRange((float) rangeTile))
      return;
    if (this.model.CharacterType == CharacterType.PLAYER)
      this.model.Target = this.enemyTowerModel;
    else
      this.model.Target = this.playerTowerModel;
    this.infernoDamageCounter = 0;
    this.isInfernoAttack = false;
  }

  private float distanceX(Vector3 position1, Vector3 position2)
  {
    return Mathf.Abs(position1.x - position2.x);
  }

  /// <summary>
  /// Both units must have started and share a TileRow name. The x distance must be at most tiles x
  /// tileWidth, so 2 tiles at 1.2 gives 2.4.
  /// </summary>
  private bool isInRange(CharacterModel characterModel, float rangeTile)
  {
    if (!this.model.Start || !characterModel.Start)
      return false;
    if (this.model.TileRow.name != characterModel.TileRow.name)
      return false;
    float range = rangeTile * this.tileWidth;
    return this.distanceX(this.model.Position, characterModel.Position) <= range;
  }

  /// <summary>
  /// Reach is the AttackPos offset. With the anchor 0.6 ahead, units within 0.6 of it count, which
  /// covers from this unit's x to 1.2 ahead.
  /// </summary>
  private bool isInMeleeDamage(CharacterModel characterModel)
  {
    if (!this.model.Start || !characterModel.Start)
      return false;
    if (this.model.TileRow.name != characterModel.TileRow.name)
      return false;
    float meleeRange = this.distanceX(this.AttackPos.transform.position, this.model.Position);
    return this.distanceX(this.AttackPos.transform.position, characterModel.Position) <= meleeRange;
  }

  /// <summary>
  /// Checks x distance only; it has no row or started check.
  /// </summary>
  private bool isInImpactDamage(
    CharacterModel targetCharacterModel,
    Vector3 areaDamagePosition,
    float rangeTile)
  {
    float range = rangeTile * this.tileWidth;
    return this.distanceX(targetCharacterModel.Position, areaDamagePosition) <= range;
  }

  /// <summary>
  /// Destroys both bars, removes the unit from the tile registry for its team, and removes it from
  /// CharactersList under the same id used in OnInitialize.
  /// </summary>
  protected override void OnDestroy()
  {
    if (this.energyBar != null)
      UnityEngine.Object.Destroy(this.energyBar.gameObject);
    if (this.deployEnergyBar != null)
      UnityEngine.Object.Destroy(this.deployEnergyBar.gameObject);
    if (this.model != null)
    {
      if (this.model.CharacterType == CharacterType.PLAYER)
      {
        int tileRowValue = this.model.CurrentTileRow;
        int tileValue = this.model.CurrentTile;
        int gameObjectInstanceId = this.gameObject.GetInstanceID();
        SceneModel.RemoveFromTile(tileRowValue, tileValue, gameObjectInstanceId);
      }
      else
      {
        int tileRowValue = this.model.CurrentTileRow;
        int tileValue = this.model.CurrentTile;
        int gameObjectInstanceId = this.gameObject.GetInstanceID();
        SceneModel.RemoveFromTileEnemy(tileRowValue, tileValue, gameObjectInstanceId);
      }
    }
    if (this.gameObject != null)
    {
      CharactersList.characters.Remove(this.gameObject.GetInstanceID());
    }
    base.OnDestroy();
  }

  public CharacterModel GetModel()
  {
    return this.model;
  }

  /// <summary>
  /// For x at or below 0 the result is 5 - floor(|x|/w); otherwise floor(x/w) + 5. With w = 1, x
  /// -2.3 gives 3 and x 0.5 gives 5.
  /// </summary>
  public int GetTileNumber()
  {
    if ((double) this.model.Position.x <= 0.0)
      return 5 - (int) ((double) Mathf.Abs(this.model.Position.x) / (double) this.tileWidth);
    return (int) ((double) Mathf.Abs(this.model.Position.x) / (double) this.tileWidth) + 5;
  }

  /// <summary>
  /// Numbers tiles 1 to 10 around x = 0. For x at or below 0 it is 5 - floor(|x|/w); otherwise
  /// floor(x/w) + 6. With w = 1, -0.5 gives 5, 0.5 gives 6 and 3.2 gives 9. On a change, the
  /// SceneModel entry moves from the old tile to the new one.
  /// </summary>
  public void SetProTileNumber()
  {
    if (!this.initialized)
      return;
    int previousTile = this.model.CurrentTile;
    if ((double) this.model.Position.x <= 0.0)
    {
      this.model.CurrentTile = 5 - (int) ((double) Mathf.Abs(this.model.Position.x) / (double) this.tileWidth);
    }
    else
    {
      this.model.CurrentTile = (int) ((double) Mathf.Abs(this.model.Position.x) / (double) this.tileWidth) + 6;
    }
    if (previousTile == this.model.CurrentTile)
      return;
    int instanceId = this.model.CharacterObject.GetInstanceID();
    if (this.model.CharacterType == CharacterType.PLAYER)
    {
      SceneModel.RemoveFromTile(this.model.CurrentTileRow, previousTile, instanceId);
      SceneModel.AddToTile(this.model.CurrentTileRow, this.model.CurrentTile, instanceId, this.model);
    }
    else
    {
      SceneModel.RemoveFromTileEnemy(this.model.CurrentTileRow, previousTile, instanceId);
      SceneModel.AddToTileEnemy(this.model.CurrentTileRow, this.model.CurrentTile, instanceId, this.model);
    }
  }

  /// <summary>
  /// Range check against a given point, without the +0.5 tile that ranged cards get below.
  /// </summary>
  private bool isTowerInRange(Vector3 towerPosition, int rangeTile)
  {
    return (double) this.distanceX(towerPosition, this.transform.position) <= (double) this.tileWidth * (double) rangeTile;
  }

  /// <summary>
  /// A unit can be targeted only once it has started. Building-only cards accept only buildings,
  /// and ground-only cards skip flying units.
  /// </summary>
  private bool isInTarget(CharacterModel targetCharacterModel)
  {
    if (!targetCharacterModel.Start || this.model.Card.Model.Target == CardTarget.Building && targetCharacterModel.Card.Model.Type != CardType.Building)
      return false;
    return this.model.Card.Model.Target != CardTarget.Ground || !targetCharacterModel.Card.Model.Flight;
  }

  /// <summary>
  /// Ranged cards reach 0.5 tile farther. For example, a range of 5 becomes 5.5 tiles, or 6.6 units
  /// at tileWidth 1.2.
  /// </summary>
  private bool isTowerInRange(float rangeTile)
  {
    rangeTile = this.model.Card.Model.RangeTile > 1 ? rangeTile + 0.5f : rangeTile;
    TowerModel towerModel = this.model.CharacterType == CharacterType.PLAYER ? this.enemyTowerModel : this.playerTowerModel;
    Vector3 towerPosition;
    switch (this.model.CurrentTileRow)
    {
      case 1:
        towerPosition = towerModel.Pos1;
        break;
      case 2:
        towerPosition = towerModel.Pos2;
        break;
      case 3:
        towerPosition = towerModel.Pos3;
        break;
      default:
        towerPosition = towerModel.Position;
        break;
    }
    return (double) this.distanceX(towerPosition, this.transform.position) <= (double) this.tileWidth * (double) rangeTile;
  }

  /// <summary>
  /// Only AirGround cards have separate ground and air clips. A flying target gets "attack_air_far"
  /// when its x distance is greater than RangeTile / 2, otherwise "attack_air_close". A tower or
  /// ground target gets "attack_ground".
  /// </summary>
  private string getAttackAnimationName()
  {
    string str = string.Empty;
    if ((double) this.model.CurrentShield > 0.0)
    {
      str = "Shield_";
    }
    else
    {
      str = string.Empty;
    }
    string animationName = str + "attack";
    if (this.model.Card.Model.Target == CardTarget.AirGround)
    {
      animationName = str + "attack_ground";
      if (this.model.Target.GetType() == typeof(CharacterModel))
      {
        CharacterModel target = this.model.Target as CharacterModel;
        if (target.Card.Model.Flight)
        {
          float distance = this.distanceX(this.model.Position, target.Position);
          if ((double) distance > (double) (this.model.Card.Model.RangeTile / 2))
          {
            animationName = str + "attack_air_far";
          }
          else
          {
            animationName = str + "attack_air_close";
          }
        }
        else
        {
          animationName = str + "attack_ground";
        }
      }
    }
    else
    {
      animationName = str + "attack";
    }
    return animationName;
  }

  /// <summary>
  /// Returns the vertical centre of the tile's box collider: position.y + center.y x scale.y. x
  /// comes from the tile and z is 0.
  /// </summary>
  public static Vector3 getPositionOnTile(GameObject tile)
  {
    BoxCollider box = tile.GetComponent<BoxCollider>();
    Transform transform = box.transform;
    float centerOffset = box.center.y * tile.transform.localScale.y;
    float height = box.size.y * tile.transform.localScale.y;
    float bottom = transform.position.y + centerOffset - height / 2f;
    return new Vector3(tile.transform.position.x, bottom + height * 1f / 2f);
  }

  /// <summary>
  /// Spawns Count units of the given card. Each has its own cloned card model and shares the team,
  /// row and tile. Every controller faces the same way as this unit. Then each unit gets an offset
  /// inside the tile and a PosInTile slot, and is marked started.
  /// </summary>
  private void CreateCharacter(CharacterModel characterModel, Transform parentTransform)
  {
    // Offsets inside a tile for two and three units. The enemy tables mirror x, and enemies read
    // them in swapped order.
    Vector2[] twoPositions = new Vector2[2]{ new Vector2(-0.25f, 0.25f), new Vector2(0.25f, -0.25f) };
    Vector2[] threePositions = new Vector2[3]{ new Vector2(-0.25f, 0.2f), new Vector2(0.25f, 0.25f), new Vector2(0.0f, -0.25f) };
    Vector2[] enemyTwoPositions = new Vector2[2]{ new Vector2(0.25f, -0.25f), new Vector2(-0.25f, 0.25f) };
    Vector2[] enemyThreePositions = new Vector2[3]{ new Vector2(0.25f, 0.2f), new Vector2(-0.25f, 0.25f), new Vector2(0.0f, -0.25f) };
    List<CharacterModel> characterModelList = new List<CharacterModel>();
    GameObject character = CharactersObjects.Instance.GetCharacter(characterModel.Card.Model.CardName);
    for (int index = 0; index < characterModel.Card.Model.Count; ++index)
    {
      CharacterModel model = new CharacterModel();
      CardModel cardModel = characterModel.Card.Model.Clone();
      model.Card = new ModelRef<CardModel>(cardModel);
      model.CharacterType = characterModel.CharacterType;
      model.Position = characterModel.Position;
      model.TileRow = characterModel.TileRow;
      model.CurrentTile = characterModel.CurrentTile;
      model.Damaged = 0.0f;
      characterModelList.Add(model);
    }
    foreach (CharacterModel unit in characterModelList)
      Controller.Instantiate<CharactersController>(character, unit, parentTransform).Direction = this.direction;
    Vector2[] positions = new Vector2[1];
    if (characterModelList.Count == 2)
    {
      // Enemy pairs are reversed: (-0.25, 0.25) first, then (0.25, -0.25).
      positions = characterModel.CharacterType != CharacterType.ENEMY ? twoPositions : new Vector2[2]
      {
        enemyTwoPositions[1],
        enemyTwoPositions[0]
      };
    }
    else
    {
      if (characterModelList.Count == 3)
      {
        positions = characterModel.CharacterType != CharacterType.ENEMY ? threePositions : new Vector2[3]
        {
          enemyThreePositions[1],
          enemyThreePositions[0],
          enemyThreePositions[2]
        };
      }
      else
      {
        // Four units are two pairs, with the second pair shifted 0.5 in x. The shift is negative
        // on tile 10, or for players past tile 1. For example, a player on tile 1 gets its extra
        // pair at x + 0.5.
        if (characterModelList.Count == 4)
        {
          float shift = 0.5f;
          if (characterModel.CurrentTile == 10)
          {
            shift *= -1;
          }
          else
          {
            if (characterModel.CharacterType == CharacterType.PLAYER)
            {
              if (characterModel.CurrentTile > 1)
              {
                shift *= -1;
              }
            }
          }
          Vector2[] shiftedPair = new Vector2[2];
          Vector2[] pair = characterModel.CharacterType != CharacterType.ENEMY ? twoPositions : enemyTwoPositions;
          Array.Copy(pair, 0, shiftedPair, 0, 2);
          shiftedPair[0].x += shift;
          shiftedPair[1].x += shift;
          positions = characterModel.CharacterType != CharacterType.ENEMY ? new Vector2[4]
          {
            twoPositions[0],
            shiftedPair[0],
            twoPositions[1],
            shiftedPair[1]
          } : new Vector2[4]
          {
            enemyTwoPositions[1],
            shiftedPair[1],
            enemyTwoPositions[0],
            shiftedPair[0]
          };
        }
      }
    }
    // Slot from the y offset: below 0 gives 3, above 0.22 gives 1, otherwise 2. threePositions
    // gives slots 2, 1 and 3, and a single unit with zero offset gets slot 2. Update uses the slot
    // for the draw order.
    for (int index = 0; index < characterModelList.Count; ++index)
    {
      if (positions[index].y < 0.0)
      {
        characterModelList[index].PosInTile = 3;
      }
      else
      {
        if (positions[index].y > 0.219999998807907)
          characterModelList[index].PosInTile = 1;
        else
          characterModelList[index].PosInTile = 2;
      }
      characterModelList[index].Position.Set(characterModelList[index].Position.x + positions[index].x, characterModelList[index].Position.y + positions[index].y, characterModelList[index].Position.z);
      characterModelList[index].Start = true;
    }
  }
}
