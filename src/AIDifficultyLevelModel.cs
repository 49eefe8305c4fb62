/// <summary>
/// The AI opponent's timing and deck size at one difficulty level.
/// </summary>
public class AIDifficultyLevelModel
{
    public AIDifficultyLevelModel()
    {

    }
    public int DifficultyLevel { get; set; }
    public float EnemyController_elixirIncreaseTime { get; set; }
    public float EnemyController_darkElixirIncreaseTime { get; set; }
    public float EnemyController_DecisionMinDelay { get; set; }
    public float EnemyController_DecisionMaxDelay { get; set; }
    public int EnemyController_DeckCount { get; set; }
}
