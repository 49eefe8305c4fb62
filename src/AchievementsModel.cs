/// <summary>
/// One level of an achievement and the player's progress in it.
/// </summary>
public class AchievementsModel
{
    public AchievementsModel()
    {

    }
    public int AchievementsModelId { get; set; }
    public int CurrentProgress { get; set; }
    public bool GetAward { get; set; }
    public AchievementConfigModel Config { get; set; }
}
