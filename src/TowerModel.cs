/*
 * Holds one tower's stats and placement; hit speed, tile range, damage and hitpoints are stored in
 * ObscuredFloat or ObscuredInt fields, and the properties convert them implicitly to plain float
 * and int.
 */
using CodeControl;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class TowerModel : Model
{

    public TowerModel()
    {

    }

    public int TowerId { get; set; }

    ObscuredFloat _hitSpeed;
    public float HitSpeed
    {
        get { return _hitSpeed; }
        set { _hitSpeed = value; }
    }

    ObscuredInt _rangeTile;
    public int RangeTile
    {
        get { return _rangeTile; }
        set { _rangeTile = value; }
    }

    ObscuredInt _damage;
    public int Damage
    {
        get { return _damage; }
        set { _damage = value; }
    }

    ObscuredFloat _hitpoint;
    public float Hitpoint
    {
        get { return _hitpoint; }
        set { _hitpoint = value; }
    }

    /// <summary>
    /// Target is declared as object, so callers must cast it to the type they expect.
    /// </summary>
    public object Target;
    public Vector3 Position;
    public Vector3 Pos1 { get; set; }
    public Vector3 Pos2 { get; set; }
    public Vector3 Pos3 { get; set; }
    public CharacterType Type;
}
