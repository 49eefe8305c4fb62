/*
 * PlayMaker action that, on entering its state, writes into the running FSM's variables a card's
 * current stats, the gains its next level brings, the gold cost, the player's coins and the
 * experience reward, then fires a success or failure event. A switch on the card name picks which
 * stat pairs are written, either inline or through three shared helpers. UpgradInServer steers
 * every writer. When true, it writes int or float variables and sends the upgrade to
 * PlayerService, whose callback updates the shared player object. When false, it writes text
 * variables and fires success at once. Any exception in OnEnter ends in the failure event.
 */
using HutongGames.PlayMaker;
using System;
using System.Linq;
using UnityEngine;

public class CardUpgrade : FsmStateAction
{

    /// <summary>
    /// Which card to show. The ObjectType attribute ties the enum to CardName, and OnEnter casts
    /// its Value straight to that type.
    /// </summary>
    [RequiredField]
    [ObjectType (typeof (CardName))]public FsmEnum NameOfCard;

    /// <summary>
    /// Only the catch block resolves this owner, to find the FSM that receives the failure event.
    /// </summary>
    [RequiredField] public FsmOwnerDefault TargetFsm;
    public Transform Parent;
    public FsmInt HoloHitpoint;
    public CardUpgradeController CardUpgradeImage;
    /// <summary>
    /// These hold event names sent to the FSM, so the FSM needs transitions named exactly like
    /// these values.
    /// </summary>
    [RequiredField] public FsmString SuccessEventName = "Success";
    [RequiredField] public FsmString FailedEventName = "Failed";
    /// <summary>
    /// Mode switch read by OnEnter and by each helper. When true, stat variables are looked up as
    /// FsmInt (FsmFloat for durations) and the upgrade goes to PlayerService. When false, the same
    /// names are looked up as FsmString and no server call is made, so each named FSM variable must
    /// have the type matching the mode.
    /// </summary>
    public FsmBool UpgradInServer = false;
    /// <summary>
    /// From here on, each FsmString holds the name of an FSM variable, not a value. A writer reads
    /// .Value to get the name and then sets that variable, so a variable renamed in the FSM must be
    /// renamed here or in the inspector too.
    /// </summary>
    public FsmString TotalExp = "TotalExp";
    public FsmString AddExp = "AddExp";
    public FsmString NextExp = "NextExp";
    public FsmString cardGold = "CardGold";
    public FsmString PlayerGold = "PlayerGold";
    public FsmString OldHPName = "OldHPName";
    public FsmString AddHPName = "AddHPName";
    public FsmString OldDamageName = "OldDamage";
    public FsmString AddDamageName = "AddDamage";
    /// <summary>
    /// DPS variables: the troop and building helpers write damage per second here, and poison
    /// writes its AreaDamage here.
    /// </summary>
    public FsmString OldDPSName = "OldDPSName";
    public FsmString AddDPSName = "AddDPSName";
    /// <summary>
    /// The shield HP variables also carry the witch's HaloHitpoint values.
    /// </summary>
    public FsmString OldShieldHPName = "OldShieldHP";
    public FsmString AddShieldHPName = "AddShieldHPName";
    public FsmString OldDamagePerChargeName = "OldDamagePerCharge";
    public FsmString AddDamagePerChargeName = "AddDamagePerCharge";
    public FsmString OldCrowTowerDamageName = "OldCrowTowerDamageName";
    public FsmString AddCrownTowerDamageName = "AddCrowTowerDamageName";
    public FsmString OldDeathDamageName = "OldDeathDamage";
    public FsmString AddDeathDamageName = "AddDeathDamage";
    public FsmString OldSkeletonLevelName = "OldSkeletonLevel";
    public FsmString AddSkeletonLevelName = "AddSkeletonLevel";
    /// <summary>
    /// The area damage variables are filled by area-damage cards in SetHpAndDAndDps, by the witch,
    /// by SetCTDandAD and by lightning.
    /// </summary>
    public FsmString OldAreaDamageName = "OldAreaDamage";
    public FsmString AddAreaDamageName = "AddAreaDamage";
    public FsmString OldLavaPupHPName = "OldLavaHPName";
    public FsmString AddLavaPupHPName = "AddLavaHPName";
    public FsmString OldLavaPupDamageName = "OldLavaDamageName";
    public FsmString AddLavaPupDamageName = "AddLavaDamageName";
    public FsmString OldLavaPupDPSName = "OldLavaDPSName";
    public FsmString AddLavaPupDPSName = "AddLavaPupDPSName";
    /// <summary>
    /// The duration pair is used only by freeze and rage. In server mode these two are FsmFloat,
    /// unlike every other stat pair.
    /// </summary>
    public FsmString OldDurationName = "OldDurationName";
    public FsmString AddDuration = "AddDuration";

    /// <summary>
    /// The stat lookups and the switch run first, then the gold and experience fields. If the next
    /// level has no config row, First throws and the catch fires the failure event instead of any
    /// success.
    /// </summary>
    public override void OnEnter()
    {
        try
        {
            // The same name drives the owned-card lookup, both stat lookups and the switch.
            CardName name = (CardName)NameOfCard.Value;
            // First throws when the player owns no card of this name; that lands in the catch and
            // fires the failure event.
            CardModel ownerCard = ValueUtility.Instance.GetPlayer.CardsFound.First(t => t.CardName == name);
            // Current stats come from the owned level and next stats from one level higher. Every
            // Add value below is next minus current: Hitpoint 600 now and 660 next gives Old 600
            // and Add 60.
            CardModel currentCard = ValueUtility.Instance.GetCard(name, ownerCard.Level,ownerCard);
            CardModel nextCard = ValueUtility.Instance.GetCard(name, ownerCard.Level + 1);
            var fsm = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
            // All variables and events in the try block go to the FSM that runs this action, taken
            // from Fsm.FsmComponent.
            fsm = Fsm.FsmComponent;
            // Each case writes only the variables its card's stats use. Names that fall to default
            // write no stat variables but still get the gold, coins, experience and event handling
            // below.
            switch (name)
            {
                // These troops need only hitpoints, damage and DPS, all written by
                // SetHpAndDAndDps.
                case CardName.barbarians:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.giant:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.mini_pekka:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.valkyrie:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;

                case CardName.wizard:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.archers:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.knight:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.musketeer:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.baby_dragon:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.bomber:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.skeleton:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;


                case CardName.goblin:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.spear_goblins:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.minions:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                

                case CardName.ice_wizard:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.pekka:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.hog_rider:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                case CardName.sparky:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    break;
                // Prince adds the charge damage pair to the common troop stats.
                case CardName.prince:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    if (UpgradInServer.Value)
                    {
                        fsm.FsmVariables.GetFsmInt(OldDamagePerChargeName.Value).Value = currentCard.DamageWithCharge;
                        fsm.FsmVariables.GetFsmInt(AddDamagePerChargeName.Value).Value = nextCard.DamageWithCharge - currentCard.DamageWithCharge;
                    }
                    else
                    {
                        fsm.FsmVariables.GetFsmString(OldDamagePerChargeName.Value).Value = currentCard.DamageWithCharge.ToString();
                        fsm.FsmVariables.GetFsmString(AddDamagePerChargeName.Value).Value = (nextCard.DamageWithCharge - currentCard.DamageWithCharge).ToString();
                    }
                    break;
                // Miner adds the crown tower damage pair to the common troop stats.
                case CardName.miner:
                    SetHpAndDAndDps(currentCard, nextCard, fsm);
                    if (UpgradInServer.Value)
                    {
                        fsm.FsmVariables.GetFsmInt(OldCrowTowerDamageName.Value).Value = currentCard.CrownTowerDamage;
                        fsm.FsmVariables.GetFsmInt(AddCrownTowerDamageName.Value).Value = nextCard.CrownTowerDamage - currentCard.CrownTowerDamage;
                    }
                    else
                    {
                        fsm.FsmVariables.GetFsmString(OldCrowTowerDamageName.Value).Value = currentCard.CrownTowerDamage.ToString();
                        fsm.FsmVariables.GetFsmString(AddCrownTowerDamageName.Value).Value = (nextCard.CrownTowerDamage - currentCard.CrownTowerDamage).ToString();
                    }
                    break;
                // Guards add the shield hitpoint pair; the common troop stats are written in both
                // modes.
                case CardName.guards:
                    if (UpgradInServer.Value)
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);
                        fsm.FsmVariables.GetFsmInt(OldShieldHPName.Value).Value = currentCard.ShieldHitpoint;
                        fsm.FsmVariables.GetFsmInt(AddShieldHPName.Value).Value = nextCard.ShieldHitpoint - currentCard.ShieldHitpoint;
                    }
                    else
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);
                        fsm.FsmVariables.GetFsmString(OldShieldHPName.Value).Value = currentCard.ShieldHitpoint.ToString();
                        fsm.FsmVariables.GetFsmString(AddShieldHPName.Value).Value = (nextCard.ShieldHitpoint - currentCard.ShieldHitpoint).ToString();
                    }
                    break;
                // Balloon and giant skeleton add the death damage pair to the common troop stats.
                case CardName.balloon:
                    if (UpgradInServer.Value)
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);
                        fsm.FsmVariables.GetFsmInt(OldDeathDamageName.Value).Value = currentCard.DeathDamage;
                        fsm.FsmVariables.GetFsmInt(AddDeathDamageName.Value).Value = nextCard.DeathDamage - currentCard.DeathDamage;
                    }
                    else
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);
                        fsm.FsmVariables.GetFsmString(OldDeathDamageName.Value).Value = currentCard.DeathDamage.ToString();
                        fsm.FsmVariables.GetFsmString(AddDeathDamageName.Value).Value = (nextCard.DeathDamage - currentCard.DeathDamage).ToString();
                    }
                    break;
                case CardName.giant_skeleton:
                    if (UpgradInServer.Value)
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);
                        fsm.FsmVariables.GetFsmInt(OldDeathDamageName.Value).Value = currentCard.DeathDamage;
                        fsm.FsmVariables.GetFsmInt(AddDeathDamageName.Value).Value = nextCard.DeathDamage - currentCard.DeathDamage;
                    }
                    else
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);
                        fsm.FsmVariables.GetFsmString(OldDeathDamageName.Value).Value = currentCard.DeathDamage.ToString();
                        fsm.FsmVariables.GetFsmString(AddDeathDamageName.Value).Value = (nextCard.DeathDamage - currentCard.DeathDamage).ToString();
                    }
                    break;
                // Witch also writes Damage into the area damage pair and her HaloHitpoint into the
                // shield pair. In server mode the halo values are cast to int, which drops any
                // fraction: 250.8 becomes 250.
                case CardName.witch:
                    if (UpgradInServer.Value)
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);
                        fsm.FsmVariables.GetFsmInt(OldAreaDamageName.Value).Value = currentCard.Damage;
                        fsm.FsmVariables.GetFsmInt(AddAreaDamageName.Value).Value = nextCard.Damage - currentCard.Damage;

                        fsm.FsmVariables.GetFsmInt(OldShieldHPName.Value).Value = (int)currentCard.HaloHitpoint;
                        fsm.FsmVariables.GetFsmInt(AddShieldHPName.Value).Value = (int)(nextCard.HaloHitpoint- currentCard.HaloHitpoint);
                    }
                    else
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);
                        fsm.FsmVariables.GetFsmString(OldAreaDamageName.Value).Value = currentCard.Damage.ToString();
                        fsm.FsmVariables.GetFsmString(AddAreaDamageName.Value).Value = (nextCard.Damage - currentCard.Damage).ToString();

                        fsm.FsmVariables.GetFsmString(OldShieldHPName.Value).Value = currentCard.HaloHitpoint.ToString();
                        fsm.FsmVariables.GetFsmString(AddShieldHPName.Value).Value = (nextCard.HaloHitpoint - currentCard.HaloHitpoint).ToString();
                    }
                    break;
                // Buildings use SetHpAndDAndDpsForBUlding, which always writes damage to the plain
                // damage pair.
                case CardName.cannon:
                case CardName.mortar:
                case CardName.xbow:
                case CardName.inferno_tower:
                case CardName.tesla:
                    SetHpAndDAndDpsForBUlding(currentCard, nextCard, fsm);
                    break;
                // Lava hound passes currentCard as both arguments to the common helper, then
                // writes its own stats into the lava pup variables, taking the Add values from
                // nextCard.
                case CardName.lava_hound:
                    if (UpgradInServer.Value)
                    {
                        SetHpAndDAndDps(currentCard, currentCard, fsm);
                       
                        fsm.FsmVariables.GetFsmInt(OldLavaPupHPName.Value).Value = currentCard.Hitpoint;
                        fsm.FsmVariables.GetFsmInt(OldLavaPupDamageName.Value).Value = currentCard.Damage;
                        fsm.FsmVariables.GetFsmInt(OldLavaPupDPSName.Value).Value = (int)currentCard.DamagePerSecond;

                        fsm.FsmVariables.GetFsmInt(AddLavaPupHPName.Value).Value = nextCard.Hitpoint - currentCard.Hitpoint;
                        fsm.FsmVariables.GetFsmInt(AddLavaPupDamageName.Value).Value = nextCard.Damage - currentCard.Damage;
                        fsm.FsmVariables.GetFsmInt(AddLavaPupDPSName.Value).Value = (int)(nextCard.DamagePerSecond - currentCard.DamagePerSecond);
                    }
                    else
                    {
                        SetHpAndDAndDps(currentCard, currentCard, fsm);

                        fsm.FsmVariables.GetFsmString(OldLavaPupHPName.Value).Value = currentCard.Hitpoint.ToString();
                        fsm.FsmVariables.GetFsmString(OldLavaPupDamageName.Value).Value = currentCard.Damage.ToString();
                        fsm.FsmVariables.GetFsmString(OldLavaPupDPSName.Value).Value = currentCard.DamagePerSecond.ToString();

                        fsm.FsmVariables.GetFsmString(AddLavaPupHPName.Value).Value = (nextCard.Hitpoint - currentCard.Hitpoint).ToString();
                        fsm.FsmVariables.GetFsmString(AddLavaPupDamageName.Value).Value = (nextCard.Damage - currentCard.Damage).ToString();
                        fsm.FsmVariables.GetFsmString(AddLavaPupDPSName.Value).Value = (nextCard.DamagePerSecond - currentCard.DamagePerSecond).ToString();
                    }
                    break;
                // Dark prince writes both the charge damage pair and the shield pair on top of the
                // common troop stats.
                case CardName.dark_prince:
                    if (UpgradInServer.Value)
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);

                        fsm.FsmVariables.GetFsmInt(OldDamagePerChargeName.Value).Value = currentCard.DamageWithCharge;
                        fsm.FsmVariables.GetFsmInt(OldShieldHPName.Value).Value = currentCard.ShieldHitpoint;

                        fsm.FsmVariables.GetFsmInt(AddDamagePerChargeName.Value).Value = nextCard.DamageWithCharge - currentCard.DamageWithCharge;
                        fsm.FsmVariables.GetFsmInt(AddShieldHPName.Value).Value = nextCard.ShieldHitpoint - currentCard.ShieldHitpoint;
                    }
                    else
                    {
                        SetHpAndDAndDps(currentCard, nextCard, fsm);

                        fsm.FsmVariables.GetFsmString(OldDamagePerChargeName.Value).Value = currentCard.DamageWithCharge.ToString();
                        fsm.FsmVariables.GetFsmString(OldShieldHPName.Value).Value = currentCard.ShieldHitpoint.ToString();

                        fsm.FsmVariables.GetFsmString(AddDamagePerChargeName.Value).Value = (nextCard.DamageWithCharge - currentCard.DamageWithCharge).ToString();
                        fsm.FsmVariables.GetFsmString(AddShieldHPName.Value).Value = (nextCard.ShieldHitpoint - currentCard.ShieldHitpoint).ToString();
                    }
                    break;



                // These spells carry only area damage and crown tower damage, both written by
                // SetCTDandAD.
                case CardName.fire_ball:
                case CardName.rocket:
                case CardName.arrows:
                    SetCTDandAD(currentCard, nextCard, fsm);
                    break;
                // Freeze writes only the duration pair: floats in server mode, text otherwise.
                case CardName.freeze:
                    if (UpgradInServer.Value)
                    {
                        fsm.FsmVariables.GetFsmFloat(OldDurationName.Value).Value = currentCard.Duration;

                        fsm.FsmVariables.GetFsmFloat(AddDuration.Value).Value = nextCard.Duration - currentCard.Duration;
                    }
                    else
                    {
                        fsm.FsmVariables.GetFsmString(OldDurationName.Value).Value = currentCard.Duration.ToString();

                        fsm.FsmVariables.GetFsmString(AddDuration.Value).Value = (nextCard.Duration - currentCard.Duration).ToString();
                    }
                    break;
                // Lightning writes the same two pairs as SetCTDandAD, but inline.
                case CardName.lightning:
                    if (UpgradInServer.Value)
                    {
                        fsm.FsmVariables.GetFsmInt(OldAreaDamageName.Value).Value = currentCard.AreaDamage;
                        fsm.FsmVariables.GetFsmInt(OldCrowTowerDamageName.Value).Value = currentCard.CrownTowerDamage;

                        fsm.FsmVariables.GetFsmInt(AddAreaDamageName.Value).Value = nextCard.AreaDamage - currentCard.AreaDamage;
                        fsm.FsmVariables.GetFsmInt(AddCrownTowerDamageName.Value).Value = nextCard.CrownTowerDamage - currentCard.CrownTowerDamage;
                    }
                    else
                    {
                        fsm.FsmVariables.GetFsmString(OldAreaDamageName.Value).Value = currentCard.AreaDamage.ToString();
                        fsm.FsmVariables.GetFsmString(OldCrowTowerDamageName.Value).Value = currentCard.CrownTowerDamage.ToString();

                        fsm.FsmVariables.GetFsmString(AddAreaDamageName.Value).Value = (nextCard.AreaDamage - currentCard.AreaDamage).ToString();
                        fsm.FsmVariables.GetFsmString(AddCrownTowerDamageName.Value).Value = (nextCard.CrownTowerDamage - currentCard.CrownTowerDamage).ToString();
                    }
                    break;
                // Poison's AreaDamage goes into the DPS variable names, not the area damage ones,
                // alongside crown tower damage.
                case CardName.poison:
                    if (UpgradInServer.Value)
                    {
                        fsm.FsmVariables.GetFsmInt(OldDPSName.Value).Value = currentCard.AreaDamage;
                        fsm.FsmVariables.GetFsmInt(OldCrowTowerDamageName.Value).Value = currentCard.CrownTowerDamage;

                        fsm.FsmVariables.GetFsmInt(AddDPSName.Value).Value = nextCard.AreaDamage - currentCard.AreaDamage;
                        fsm.FsmVariables.GetFsmInt(AddCrownTowerDamageName.Value).Value = nextCard.CrownTowerDamage - currentCard.CrownTowerDamage;
                    }
                    else
                    {
                        fsm.FsmVariables.GetFsmString(OldDPSName.Value).Value = currentCard.AreaDamage.ToString();
                        fsm.FsmVariables.GetFsmString(OldCrowTowerDamageName.Value).Value = currentCard.CrownTowerDamage.ToString();

                        fsm.FsmVariables.GetFsmString(AddDPSName.Value).Value = (nextCard.AreaDamage - currentCard.AreaDamage).ToString();
                        fsm.FsmVariables.GetFsmString(AddCrownTowerDamageName.Value).Value = (nextCard.CrownTowerDamage - currentCard.CrownTowerDamage).ToString();
                    }
                    break;
                // Rage, like freeze, writes only the duration pair.
                case CardName.rage:
                    if (UpgradInServer.Value)
                    {
                        fsm.FsmVariables.GetFsmFloat(OldDurationName.Value).Value = currentCard.Duration;

                        fsm.FsmVariables.GetFsmFloat(AddDuration.Value).Value = nextCard.Duration - currentCard.Duration;
                    }
                    else
                    {
                        fsm.FsmVariables.GetFsmString(OldDurationName.Value).Value = currentCard.Duration.ToString();

                        fsm.FsmVariables.GetFsmString(AddDuration.Value).Value = (nextCard.Duration - currentCard.Duration).ToString();
                    }
                    break;


                default:
                    break;
            }
            // This is the same lookup as ownerCard. The callback raises the level and moves the
            // progress on this object.
            CardModel playerCard = ValueUtility.Instance.GetPlayer.CardsFound.First(t => t.CardName == name);

            // The cost row is keyed by rarity and the level being reached: a level 4 card reads
            // its rarity's level 5 row. If no row exists, First throws and the failure event
            // fires, while the stat variables written above keep their values.
            CardUpgradeConfigsModel upgradeConfig = ValueUtility.Instance.Config.CardsUpgrade.First(t => t.Rarity == playerCard.Rarity && t.Level == playerCard.Level+1);

            // These three are FsmInt in both modes.
            fsm.FsmVariables.GetFsmInt(cardGold.Value).Value = upgradeConfig.Gold;
            fsm.FsmVariables.GetFsmInt(PlayerGold.Value).Value = ValueUtility.Instance.GetPlayer.Coins;
            fsm.FsmVariables.GetFsmInt(AddExp.Value).Value = upgradeConfig.Exprience;
            
            // The card message goes out before the server answers, so listeners receive it even
            // when the upgrade later fails.
            CodeControl.Message.Send<CardMessage>(StaticValue.CardUpgradeMessage, new CardMessage() { Card = currentCard });
            if (UpgradInServer.Value)
            {
                // The callback may run after OnEnter returns. It reuses upgradeConfig and playerCard
                // from this entry, and exceptions inside it are not caught by the catch below.
                PlayerService.UpgradeCard(ValueUtility.Instance.GetPlayer.PlayerId, name, (int i) =>
               {
                   // A result of zero or more counts as success. A negative result fires only the
                   // failure event and changes no local state.
                   if (i >= 0)
                   {
                       // Gold is taken using the cost row read before the call.
                       ValueUtility.Instance.GetPlayer.Coins -= upgradeConfig.Gold;
                       playerCard.Level++;
                       // Leftover progress carries over: 25 collected against a max of 20 leaves 5
                       // toward the new level. The new max is then read from the stats at the
                       // raised level.
                       playerCard.UpgradeCurrentProgress -= playerCard.UpgradeMaxProgress;
                       playerCard.UpgradeMaxProgress = ValueUtility.Instance.GetCard(playerCard.CardName, playerCard.Level, playerCard).UpgradeMaxProgress;


                       // If no config row matches, currentExp stays 0 and that 0 is stored as the
                       // player's experience.
                       int currentExp = 0;
                       // Level was already raised, so Level is the row whose cost was just paid,
                       // the same row as upgradeConfig.
                       var paidConfig = ValueUtility.Instance.Config.CardsUpgrade.FirstOrDefault(t => t.Rarity == playerCard.Rarity && t.Level == playerCard.Level);
                       if (paidConfig != null)
                       {
                           // For example, 90 experience plus a reward of 20 gives 110.
                           currentExp = ValueUtility.Instance.GetPlayer.CurrentExperience + paidConfig.Exprience;
                       }
                       var levelConfig = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == ValueUtility.Instance.GetPlayer.Level);
                       // TotalExp gets the threshold of the player's level before any level-up, or
                       // 0 when that level has no row.
                       fsm.FsmVariables.GetFsmInt(TotalExp.Value).Value = (levelConfig == null) ? 0 : levelConfig.Total;
                       // At most one level-up happens per upgrade. With a threshold of 100, 110
                       // becomes 10 and the level rises by one; any surplus beyond a second
                       // threshold stays in CurrentExperience. With no threshold row, no level-up
                       // happens.
                       if (levelConfig != null && currentExp >= levelConfig.Total)
                       {
                           currentExp -= levelConfig.Total;
                           ValueUtility.Instance.GetPlayer.Level++;
                       }
                       ValueUtility.Instance.GetPlayer.CurrentExperience = currentExp;
                       // Looked up again after a possible level-up, so NextExp shows the threshold
                       // the player now works toward.
                       levelConfig = ValueUtility.Instance.Config.ExprienceConfigs.FirstOrDefault(t => t.Level == ValueUtility.Instance.GetPlayer.Level);
                       fsm.FsmVariables.GetFsmInt(NextExp.Value).Value = (levelConfig == null) ? 0 : levelConfig.Total;

                       // Both messages go out after the player fields are final, so PlayerChanged
                       // listeners see the new coins, level and experience.
                       CodeControl.Message.Send<ClickMessage>(new ClickMessage() { ButtonClickedName = ButtonName.Card });
                       CodeControl.Message.Send<PlayerChangeMessage>(StaticValue.PlayerChanged, new PlayerChangeMessage() { Player = ValueUtility.Instance.GetPlayer });
                       fsm.SendEvent(SuccessEventName.Value);
                       // Only a server success sets this flag; the offline path leaves it as it
                       // was.
                       StaticValue.IsUpgrade = true;
                   }
                   else
                   {
                       fsm.SendEvent(FailedEventName.Value);
                   }
               });
            }
            else
            {
                // Offline mode fires success at once, and no player, card or coin value changes.
                fsm.SendEvent(SuccessEventName.Value);
            }

            // base.OnEnter runs only when the try block completes; the catch path skips it.
            base.OnEnter();
        }
        catch (Exception)
        {
            // Resolves TargetFsm's PlayMakerFSM for the failure event. Stat variables written
            // before the exception keep their new values.
            PlayMakerFSM fsm = Fsm.GetOwnerDefaultTarget(TargetFsm).GetComponent<PlayMakerFSM>();
            fsm.SendEvent(FailedEventName.Value);
        }
    }

    /// <summary>
    /// Writes hitpoints, damage and DPS with their gains. Damage goes to the area damage pair
    /// instead of the plain one when the card is flagged as area damage: the server branch reads
    /// that flag from the next-level card, the text branch from the current one.
    /// </summary>
    void SetHpAndDAndDps(CardModel oCard,CardModel nCard,PlayMakerFSM fsm)
    {
        if (UpgradInServer.Value)
        {
            fsm.FsmVariables.GetFsmInt(OldHPName.Value).Value = oCard.Hitpoint;
            // Server mode truncates DPS with an int cast: 120.7 becomes 120. The gain is cast
            // after subtracting, so 126.9 minus 120.5 gives 6.
            fsm.FsmVariables.GetFsmInt(OldDPSName.Value).Value = (int)oCard.DamagePerSecond;
            fsm.FsmVariables.GetFsmInt(AddHPName.Value).Value = nCard.Hitpoint - oCard.Hitpoint;
            if (!nCard.IsAreaDamage)
            {
                fsm.FsmVariables.GetFsmInt(OldDamageName.Value).Value = oCard.Damage;
                fsm.FsmVariables.GetFsmInt(AddDamageName.Value).Value = nCard.Damage - oCard.Damage;
            }
            else
            {
                fsm.FsmVariables.GetFsmInt(OldAreaDamageName.Value).Value = oCard.Damage;
                fsm.FsmVariables.GetFsmInt(AddAreaDamageName.Value).Value = nCard.Damage - oCard.Damage;
            }
            fsm.FsmVariables.GetFsmInt(AddDPSName.Value).Value = (int)(nCard.DamagePerSecond - oCard.DamagePerSecond);
        }
        else
        {
            if (!oCard.IsAreaDamage)
            {
                fsm.FsmVariables.GetFsmString(AddDamageName.Value).Value = (nCard.Damage - oCard.Damage).ToString();
                fsm.FsmVariables.GetFsmString(OldDamageName.Value).Value = oCard.Damage.ToString();
            }
            else
            {
                fsm.FsmVariables.GetFsmString(AddAreaDamageName.Value).Value = (nCard.Damage - oCard.Damage).ToString();
                fsm.FsmVariables.GetFsmString(OldAreaDamageName.Value).Value = oCard.Damage.ToString();
            }
            fsm.FsmVariables.GetFsmString(OldHPName.Value).Value = oCard.Hitpoint.ToString();
            // Text mode floors instead. This matches the int cast for positive values but not
            // negative ones: a gain of -2.5 floors to -3, while a cast gives -2.
            fsm.FsmVariables.GetFsmString(OldDPSName.Value).Value = Math.Floor(oCard.DamagePerSecond).ToString();
            

            fsm.FsmVariables.GetFsmString(AddHPName.Value).Value = (nCard.Hitpoint - oCard.Hitpoint).ToString();
            
            fsm.FsmVariables.GetFsmString(AddDPSName.Value).Value = Math.Floor(nCard.DamagePerSecond - oCard.DamagePerSecond).ToString();
        }
    }

    /// <summary>
    /// Building variant. Damage always goes to the plain damage pair, and the text branch writes
    /// DPS and its gain unrounded, so 45.5 stays 45.5.
    /// </summary>
    void SetHpAndDAndDpsForBUlding(CardModel oCard, CardModel nCard, PlayMakerFSM fsm)
    {
        if (UpgradInServer.Value)
        {
            fsm.FsmVariables.GetFsmInt(OldHPName.Value).Value = oCard.Hitpoint;
            fsm.FsmVariables.GetFsmInt(OldDamageName.Value).Value = oCard.Damage;
            fsm.FsmVariables.GetFsmInt(OldDPSName.Value).Value = (int)oCard.DamagePerSecond;

            fsm.FsmVariables.GetFsmInt(AddHPName.Value).Value = nCard.Hitpoint - oCard.Hitpoint;
            fsm.FsmVariables.GetFsmInt(AddDamageName.Value).Value = nCard.Damage - oCard.Damage;
            fsm.FsmVariables.GetFsmInt(AddDPSName.Value).Value = (int)(nCard.DamagePerSecond - oCard.DamagePerSecond);
        
        }
        else
        {
            fsm.FsmVariables.GetFsmString(OldHPName.Value).Value = oCard.Hitpoint.ToString();
            fsm.FsmVariables.GetFsmString(OldDamageName.Value).Value = oCard.Damage.ToString();
            fsm.FsmVariables.GetFsmString(OldDPSName.Value).Value = oCard.DamagePerSecond.ToString();
            
            fsm.FsmVariables.GetFsmString(AddHPName.Value).Value = (nCard.Hitpoint - oCard.Hitpoint).ToString();
            fsm.FsmVariables.GetFsmString(AddDamageName.Value).Value = (nCard.Damage - oCard.Damage).ToString();
            fsm.FsmVariables.GetFsmString(AddDPSName.Value).Value = (nCard.DamagePerSecond - oCard.DamagePerSecond).ToString();
        }
    }

    /// <summary>
    /// Spell variant: writes the area damage and crown tower damage pairs, with no hitpoints or
    /// DPS.
    /// </summary>
    void SetCTDandAD(CardModel oCard, CardModel nCard, PlayMakerFSM fsm)
    {
        if (UpgradInServer.Value)
        {
            fsm.FsmVariables.GetFsmInt(OldAreaDamageName.Value).Value = oCard.AreaDamage;
            fsm.FsmVariables.GetFsmInt(OldCrowTowerDamageName.Value).Value = oCard.CrownTowerDamage;

            fsm.FsmVariables.GetFsmInt(AddAreaDamageName.Value).Value = nCard.AreaDamage - oCard.AreaDamage;
            fsm.FsmVariables.GetFsmInt(AddCrownTowerDamageName.Value).Value = nCard.CrownTowerDamage - oCard.CrownTowerDamage;

        }
        else
        {
            fsm.FsmVariables.GetFsmString(OldAreaDamageName.Value).Value = oCard.AreaDamage.ToString();
            fsm.FsmVariables.GetFsmString(OldCrowTowerDamageName.Value).Value = oCard.CrownTowerDamage.ToString();

            fsm.FsmVariables.GetFsmString(AddAreaDamageName.Value).Value = (nCard.AreaDamage - oCard.AreaDamage).ToString();
            fsm.FsmVariables.GetFsmString(AddCrownTowerDamageName.Value).Value = (nCard.CrownTowerDamage - oCard.CrownTowerDamage).ToString();

        }
    }

}
