using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Which units stand on which tile, for the AI: the player's units (AddToTile) and the AI's own
/// (AddToTileEnemy), keyed by the unit's instance id. Tiles are given as row * 100 + tile; a
/// value under 100 means none.
/// </summary>
public static class SceneModel
{
    private static readonly Dictionary<int, Dictionary<int, CharacterModel>> playerTiles = new Dictionary<int, Dictionary<int, CharacterModel>>();
    private static readonly Dictionary<int, Dictionary<int, CharacterModel>> enemyTiles = new Dictionary<int, Dictionary<int, CharacterModel>>();

    public static void AddToTile(int row, int tile, int instanceId, CharacterModel model)
    {
        Add(playerTiles, row, tile, instanceId, model);
    }

    public static void RemoveFromTile(int row, int tile, int instanceId)
    {
        Remove(playerTiles, row, tile, instanceId);
    }

    public static void AddToTileEnemy(int row, int tile, int instanceId, CharacterModel model)
    {
        Add(enemyTiles, row, tile, instanceId, model);
    }

    public static void RemoveFromTileEnemy(int row, int tile, int instanceId)
    {
        Remove(enemyTiles, row, tile, instanceId);
    }

    /// <summary>
    /// The AI's units that have taken damage.
    /// </summary>
    public static int GetDamagedCount()
    {
        return enemyTiles.Values.SelectMany(t => t.Values).Count(c => c.Damaged > 0);
    }

    /// <summary>
    /// The player's slow units.
    /// </summary>
    public static int GetLowSpeedCount()
    {
        return playerTiles.Values.SelectMany(t => t.Values).Count(c => c.Card != null && c.Card.Model != null && c.Card.Model.Speed < TroopSpeed.Medium);
    }

    /// <summary>
    /// The most player units standing on one tile.
    /// </summary>
    public static int GetHighestCount()
    {
        return playerTiles.Values.Select(t => t.Count).DefaultIfEmpty(0).Max();
    }

    /// <summary>
    /// The player's tile with the most danger.
    /// </summary>
    public static int MostDangerousTile
    {
        get { return Best(playerTiles, t => t.Values.Sum(c => c.Danger)); }
    }

    /// <summary>
    /// The AI's own tile with the most danger.
    /// </summary>
    public static int EnemyMostDangerousTile
    {
        get { return Best(enemyTiles, t => t.Values.Sum(c => c.Danger)); }
    }

    /// <summary>
    /// The player's tile whose units have the fewest hitpoints left together.
    /// </summary>
    public static int LowHealthTile
    {
        get { return Best(playerTiles, t => -t.Values.Sum(c => c.CurrentHitPoint)); }
    }

    /// <summary>
    /// The player's tile whose units have the most hitpoints left together.
    /// </summary>
    public static int HighHealthTile
    {
        get { return Best(playerTiles, t => t.Values.Sum(c => c.CurrentHitPoint)); }
    }

    private static void Add(Dictionary<int, Dictionary<int, CharacterModel>> tiles, int row, int tile, int instanceId, CharacterModel model)
    {
        Dictionary<int, CharacterModel> units;
        if (!tiles.TryGetValue(row * 100 + tile, out units))
        {
            units = new Dictionary<int, CharacterModel>();
            tiles[row * 100 + tile] = units;
        }
        units[instanceId] = model;
    }

    private static void Remove(Dictionary<int, Dictionary<int, CharacterModel>> tiles, int row, int tile, int instanceId)
    {
        Dictionary<int, CharacterModel> units;
        if (tiles.TryGetValue(row * 100 + tile, out units))
        {
            units.Remove(instanceId);
            if (units.Count == 0)
            {
                tiles.Remove(row * 100 + tile);
            }
        }
    }

    /// <summary>
    /// The occupied tile (row 1-3) with the highest score; 0 when none.
    /// </summary>
    private static int Best(Dictionary<int, Dictionary<int, CharacterModel>> tiles, System.Func<Dictionary<int, CharacterModel>, float> score)
    {
        var best = tiles.Where(t => t.Key >= 100 && t.Value.Count > 0).OrderByDescending(t => score(t.Value)).ThenByDescending(t => t.Key % 100).FirstOrDefault();
        return best.Value == null ? 0 : best.Key;
    }
}
