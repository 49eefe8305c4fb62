/*
 * Runtime state of one character on the battlefield, kept as a CodeControl Model that points to
 * its card through a ModelRef. Hit points come from the card: damage taken is subtracted, and
 * buildings also lose hit points over their lifetime. The damage and shield-damage setters clamp
 * negatives to zero. Assigning TileRow also reads the row number from the object's tag. Clone
 * copies a subset of the fields and clones the card model.
 */
using System;
using CodeControl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class CharacterModel : Model, ICloneable
{
    public CharacterModel()
    {

    }
    public CharacterType CharacterType { get; set; }

    public object Target
    {
        get;
        set;
    }
    public GameObject CharacterObject { get; set; }

    public int CurrentTile { get; set; }
    public bool Start;
    public bool isActive;
    public ModelRef<CardModel> Card;
    public Vector3 Position;
    public Vector3 TargetPosition;
    public float Danger;
    /// <summary>
    /// Kept in an anti-cheat obscured float; the Damaged property is its only public access and
    /// clamps negatives to zero.
    /// </summary>
    private ObscuredFloat damaged = 0;
    private float shieldDamaged = 0;
    public float CurentLifeTime;
    public int CurrentTileRow;
    public bool isRunning;
    public int PosInTile;
    public float Height;
    private GameObject tileRow;
    public GameObject Tile { get; set; }
    public PlayMakerFSM witch_halo { get; set; }
    public Direction Direction { get; set; }

    public string LastAnimation { get; set; }

    /// <summary>
    /// Copies type, card (as a new reference to a cloned card model), position, tile row, start
    /// flag, danger, damage, lifetime and active flag; other fields keep their defaults. Assigning
    /// TileRow runs its setter, which reads the row object's tag.
    /// </summary>
    public CharacterModel Clone()
    {
        CharacterModel model = new CharacterModel()
        {
            CharacterType = this.CharacterType,
            Card = new ModelRef<CardModel>(Card.Model.Clone()),
            Position = this.Position,
            TileRow = this.TileRow,
            Start = this.Start,
            Danger = this.Danger,
            Damaged = this.Damaged,
            CurentLifeTime = this.CurentLifeTime,
            isActive = this.isActive
        };
        return model;
    }

    object ICloneable.Clone()
    {
        return Clone();
    }

    public float Damaged
    {
        get
        {
            return damaged;
        }
        set
        {
            if (value < 0)
            {
                damaged = 0;
            }
            else
            {
                damaged = value;
            }
        }
    }

    public float CurrentHitPoint
    {
        get
        {
            float lifetimeLoss = 0;
            // With no card model the value is 0.
            if (Card.Model != null)
            {
                if (Card.Model.Type == CardType.Building)
                {
                    // Buildings lose hit points in proportion to the lifetime used. For example,
                    // Hitpoint 1000, Lifetime 40 and CurentLifeTime 10 give a loss of 250; with
                    // 100 damage the result is 650. The loss is truncated to an int before it is
                    // subtracted.
                    lifetimeLoss = (Card.Model.Hitpoint / Card.Model.Lifetime) * CurentLifeTime;
                }

                return Card.Model.Hitpoint - damaged - (int)lifetimeLoss;
            }
            else
            {
                return 0;
            }
        }
    }




    public float ShieldDamaged
    {
        get
        {
            return shieldDamaged;
        }
        set
        {
            if (value < 0)
            {
                shieldDamaged = 0;
            }
            else
            {
                shieldDamaged = value;
            }
        }
    }

    /// <summary>
    /// Reads and writes the same field as ShieldDamaged, with the same clamp, so halo damage and
    /// shield damage are one value.
    /// </summary>
    public float HaloDamaged
    {
        get
        {
            return shieldDamaged;
        }
        set
        {
            if (value < 0)
            {
                shieldDamaged = 0;
            }
            else
            {
                shieldDamaged = value;
            }
        }
    }

    public float CurrentShield
    {
        // Needs a card model; the result is the card's shield hit points minus the clamped shield
        // damage.
        get { return (Card.Model.ShieldHitpoint - ShieldDamaged); }
    }

    public float AffectedSpeed { get; set; }
    public float AffectedHitSpeed { get; set; }

    public float EffectDuration { get; set; }

    public bool IsStucked { get; set; }
    public bool IsFreezed { get; set; }
    public bool IsRaged { get; set; }

    public float CurrentHalo
    {
        get;
        set;
    }

    public float LocalTime { get; set; }

    public AnimState AnimationState { get; set; }
    public GameObject TileRow
    {
        get { return tileRow; }
        set
        {
            tileRow = value;
            // A tag that does not parse as an integer sets CurrentTileRow to 0.
            int.TryParse(tileRow.tag, out CurrentTileRow);
        }
    }
}
