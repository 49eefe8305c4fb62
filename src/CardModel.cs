/*
 * Holds one card's stats as a CodeControl Model, keeping level, hitpoints, elixir cost and damage
 * in ObscuredInt fields that the public int properties convert to and from. Clone copies the stats
 * into a new card, and CompareTo orders cards by Grade alone. CardShowModel wraps one card in its
 * own Model. The CardModleUtil extensions build a CardModel from a string dictionary with eleven
 * fixed keys or from JSON text, and parse enum names from strings.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using CodeControl;

public class CardModel : Model, ICloneable, IComparable
{
    /// <summary>
    /// The ObscuredInt fields keep these four values encoded in memory; callers only ever see plain
    /// ints through the properties, via implicit conversion.
    /// </summary>
    private ObscuredInt _level;
    private ObscuredInt _hitpoint;
    private ObscuredInt _elixirCost;
    private ObscuredInt _damage;
    /// <summary>
    /// Starts at 1, so a card built without setting Count, as DicToCard builds it, reports one
    /// unit.
    /// </summary>
    private int _count = 1;

    public int CardId { get; set; }
    
    public int ArenaLevel { get; set; }
    
    public CardName CardName { get; set; }

    public int Level { get { return _level; } set { _level = value; } }

    public int Hitpoint { get { return _hitpoint; } set { _hitpoint = value; } }

    public CardTarget Target { get; set; }

    public int ElixirCost { get { return _elixirCost; } set { _elixirCost = value; } }

    public CardType Type { get; set; }

    public CardRarity Rarity { get; set; }

    public int Usage { get; set; }

    public int UpgradeCurrentProgress { get; set; }

    public int UpgradeMaxProgress { get; set; }

    public bool IsBattelCard { get; set; }
    
    public Grade Grade { get; set; }


    public  bool          IsAreaDamage		{ get; set; }
    public  CharacterStructure   Structure   { get; set; }
    public  BulletsName   BulletName         { get; set; }
    public  float         BulletSpeed        { get; set; }
    public int            Damage             { get { return _damage; } set { _damage = value; } }
    /// <summary>
    /// Computed on each read and never stored; the int Damage is promoted to float, so Damage 120
    /// with HitSpeed 1.5 gives 80, and a HitSpeed of 0 gives infinity (or NaN when Damage is also
    /// 0) instead of throwing.
    /// </summary>
    public float        DamagePerSecond { get { return Damage / HitSpeed; } }
    public  float         HitSpeed           { get; set; }
    public  TroopSpeed    Speed              { get; set; }
    public        int     DeployTime         { get; set; }
    public        int     RangeTile          { get; set; }
    public int            Count              { get { return _count; } set { _count = value; } }
    public  bool          Flight             { get; set; }
    public  float         Radius             { get; set; }
    public  int           CrownTowerDamage   { get; set; }
    public  int           AreaDamage         { get; set; }
    public  float         Duration           { get; set; }
    public int            DeathDamage        { get; set; }
    public  int           Lifetime           { get; set; }
    public  int           ShieldHitpoint     { get; set; }
    public int            DamageWithCharge   { get; set; }
    public  float         HaloHitpoint       { get; set; }
    public  float         HaloHitspeed       { get; set; }
    public  float         Boost              { get; set; }
    public bool           IsPup              { get; set; }
    public bool            IsOwner		     { get; set; }
    public  float         ImpactRange        { get; set; }


    /// <summary>
    /// Builds a new card through the property setters, so each obscured value is re-encoded into
    /// the clone's own fields; CardId is not in the initializer and stays 0 on the clone.
    /// </summary>
    public virtual CardModel Clone()
    {
        return new CardModel()
        {
            ArenaLevel = ArenaLevel,
            CardName = CardName,
            Count = Count,
            Damage = Damage,
            DeployTime = DeployTime,
            Duration = Duration,
            ElixirCost = ElixirCost,
            Flight = Flight,
            Grade = Grade,
            Hitpoint = Hitpoint,
            HitSpeed = HitSpeed,
            IsAreaDamage = IsAreaDamage,
            IsBattelCard = IsBattelCard,
            Level = Level,
            Lifetime = Lifetime,
            Radius = Radius,
            RangeTile = RangeTile,
            Rarity = Rarity,
            Speed = Speed,
            Target = Target,
            Type = Type,
            UpgradeCurrentProgress = UpgradeCurrentProgress,
            UpgradeMaxProgress = UpgradeMaxProgress,
            Usage = Usage,
            Structure = Structure,
            ShieldHitpoint = ShieldHitpoint,
            BulletName = BulletName,
            BulletSpeed = BulletSpeed,
            HaloHitpoint = HaloHitpoint,
            HaloHitspeed = HaloHitspeed,
            IsOwner = IsOwner,
            IsPup = IsPup,
            DeathDamage = DeathDamage,
            AreaDamage = AreaDamage,
            CrownTowerDamage = CrownTowerDamage,
            DamageWithCharge = DamageWithCharge,
            Boost = Boost,
            ImpactRange = ImpactRange
        };
    }

    /// <summary>
    /// The explicit interface form forwards to the virtual Clone, so a subclass override also
    /// answers ICloneable calls.
    /// </summary>
    object ICloneable.Clone()
    {
        return this.Clone();
    }

    /// <summary>
    /// Orders by Grade only: returns 1 when this card's Grade is above the other's, -1 when below
    /// and 0 when equal, so a sort puts lower grades first and leaves cards of equal grade in no
    /// guaranteed order.
    /// </summary>
    public int CompareTo(object obj)
    {
        CardModel c = obj as CardModel;
        if (c.Grade < Grade)
            return 1;

        if (c.Grade > Grade)
            return -1;
        return 0;
    }
}

public class CardShowModel : Model
{
    public CardModel CardElement { get; set; }
}

public static class CardModleUtil
{
    /// <summary>
    /// Enum.Parse here is case-sensitive and also accepts numeric text; an unknown name throws
    /// ArgumentException, and so does a struct TModel that is not an enum.
    /// </summary>
    public static TModel ParseToEnum<TModel>(this string e) where TModel : struct
    {
        return (TModel)Enum.Parse(typeof(TModel), e);
    }

    /// <summary>
    /// Each of the eleven keys must be present or the indexer throws KeyNotFoundException, and the
    /// numeric ones must parse as int; every other property keeps its default, so Damage is 0 and
    /// Count is 1.
    /// </summary>
    public static CardModel DicToCard(this Dictionary<string, string> dicObject)
    {
        return new CardModel()
        {
            CardId = int.Parse(dicObject["CardId"]),
            CardName = dicObject["CardName"].ParseToEnum<CardName>(),
            ElixirCost = int.Parse(dicObject["ElixirCost"]),
            Hitpoint = int.Parse(dicObject["Hitpoint"]),
            Level = int.Parse(dicObject["Level"]),
            Rarity = dicObject["Rarity"].ParseToEnum<CardRarity>(),
            Target = dicObject["Target"].ParseToEnum<CardTarget>(),
            Type = dicObject["Type"].ParseToEnum<CardType>(),
            UpgradeCurrentProgress = int.Parse(dicObject["UpgradeCurrentProgress"]),
            UpgradeMaxProgress = int.Parse(dicObject["UpgradeMaxProgress"]),
            Usage = int.Parse(dicObject["Usage"]),
        };
    }

    /// <summary>
    /// Deserializes JSON text with Json.NET's default settings; malformed text throws, and the JSON
    /// literal null yields null for reference types.
    /// </summary>
    public static TModel ObjectToObject<TModel>(this string obj)
    {
        return JsonConvert.DeserializeObject<TModel>(obj);
    }
}
