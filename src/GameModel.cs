using CodeControl;

/// <summary>
/// The game scene, holding the current level.
/// </summary>
public class GameModel : Model
{
    public ModelRef<LevelModel> Level;
}
