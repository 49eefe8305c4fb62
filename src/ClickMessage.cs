using CodeControl;

/// <summary>
/// A main menu button was clicked.
/// </summary>
public class ClickMessage : Message
{
    public ButtonName ButtonClickedName;
}
