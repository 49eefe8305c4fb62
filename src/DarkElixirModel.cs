/// <summary>
/// A dark elixir spell (attack, heal or freeze) on one tile, and its running state.
/// </summary>
public class DarkElixirModel
{
    public DarkElixirModel()
    {

    }
    public int Level { get; set; }
    public EffectType EffectType { get; set; }
    public float Cost { get; set; }
    public float Duration { get; set; }
    /// <summary>
    /// Per second.
    /// </summary>
    public float EffectAmount { get; set; }
    public int TileTag { get; set; }
    public CharacterType EffectiveAgainst { get; set; }
    public bool IsActive { get; set; }
    public float TimeLeft { get; set; }

    /// <summary>
    /// A copy for the side that casts it: a heal works on that side, attack and freeze on the other.
    /// The tile is given from the caster's side, so the opponent's copy takes the mirrored tile.
    /// </summary>
    public DarkElixirModel Clone(CharacterType caster)
    {
        CharacterType other = caster == CharacterType.ENEMY ? CharacterType.FRIEND : CharacterType.ENEMY;
        return new DarkElixirModel
        {
            Level = Level,
            EffectType = EffectType,
            Cost = Cost,
            Duration = Duration,
            EffectAmount = EffectAmount,
            TileTag = caster == CharacterType.ENEMY ? 11 - TileTag : TileTag,
            EffectiveAgainst = EffectType == EffectType.Heal ? caster : other
        };
    }
}
