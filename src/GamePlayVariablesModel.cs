/*
 * Holds gameplay tuning values read from the server config as plain settable properties, with no
 * logic of its own; each property's prefix names the class whose setting it carries.
 */
using System.Collections.Generic;

/// <summary>
/// Gameplay tuning from the server config, named after the class and field each value sets.
/// </summary>
public class GamePlayVariablesModel
{
    /// <summary>
    /// Sets nothing, so every number starts at zero and AIDifficultyLevels starts as null.
    /// </summary>
    public GamePlayVariablesModel()
    {

    }
    public float LevelController_elixirIncreaseTime { get; set; }
    public float LevelController_darkElixirIncreaseTime { get; set; }
    public float LevelController_elixirValue { get; set; }
    public float LevelController_darkElixirValue { get; set; }

    public float EnemyController_elixirValue { get; set; }
    public float EnemyController_darkElixirValue { get; set; }
    public int EnemyController_DamagedCount { get; set; }
    public int EnemyController_LowSpeedCount { get; set; }
    public int EnemyController_HighestCount { get; set; }

    /// <summary>
    /// Unlike the LevelController and EnemyController values above, these are whole numbers.
    /// </summary>
    public int CharactersController_infernoIncreaseTime { get; set; }
    public int CharactersController_infernoMaxMin { get; set; }
    public int CharactersController_smoothValue { get; set; }
    public int CharactersController_timeFactor { get; set; }

    public int DarkElixir_maxValue { get; set; }

    /// <summary>
    /// Stays null unless assigned; nothing here creates the list.
    /// </summary>
    public List<AIDifficultyLevelModel> AIDifficultyLevels { get; set; }
}
