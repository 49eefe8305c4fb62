/// <summary>
/// Reply wrapper for the config request: the player, the game config, a pass string and the last
/// wins.
/// </summary>
public class ConfigViewModel
{
    public ConfigViewModel()
    {
    }

    public PlayerModel Player { get; set; }
    public ConfigModel Config { get; set; }
    public string Pass { get; set; }
    public int LastWins { get; set; }
}
