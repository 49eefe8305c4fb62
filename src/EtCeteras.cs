/// <summary>
/// GetEtCetera loads the prefab "etc/" plus the member name, so each name must match its prefab.
/// </summary>
public enum EtCeteras
{
    DeathBlood,
    DeathMechanical,
    TowerHit
}
