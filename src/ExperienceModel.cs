using System.Collections.Generic;

/// <summary>
/// A player level: the experience it needs, the king tower and the dark elixirs it gives.
/// </summary>
public class ExperienceModel
{
    public ExperienceModel()
    {

    }
    public int Level { get; set; }
    public int Total { get; set; }
    public TowerModel KingeTower { get; set; }
    public List<DarkElixirModel> DarkElixirs { get; set; }
}
