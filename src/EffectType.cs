/// <summary>
/// DarkElixirModel.Clone aims Heal at the caster's side and the other values at the opposing side.
/// </summary>
public enum EffectType
{
    Attack,
    Heal,
    Defence
}
