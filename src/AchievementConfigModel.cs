/// <summary>
/// An achievement level's goal and reward. Levels of one achievement share a Title.
/// </summary>
public class AchievementConfigModel
{
    public AchievementConfigModel()
    {

    }
    public string Title { get; set; }
    public int Level { get; set; }
    public int TotalProgress { get; set; }
    public int Gem { get; set; }
    public int Experience { get; set; }
}
