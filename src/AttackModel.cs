/*
 * Plain data for one attack: the attacking character, an enabled flag, the tiles involved, and
 * escort characters, each spawned within a delay range and a tile range.
 */
using System.Collections.Generic;
using CielaSpike;

public class Attack
{
    public Attack()
    {
    }

    public int CharacterName { get; set; }
    public bool IsEnabled { get; set; }
    public List<int> Tiles { get; set; }
    public List<AttackEscort> Escorts { get; set; }
}

public class AttackEscort
{
    public AttackEscort()
    {
    }

    public int EscortCharacter { get; set; }

    public float MinSpawnDelay { get; set; }

    public float MaxSpawnDelay { get; set; }

    public int MinSpawnTile { get; set; }

    public int MaxSpawnTile { get; set; }
}
