using CodeControl;

/// <summary>
/// The main menu; it holds no data.
/// </summary>
public class MainMenuModel : Model
{
}
