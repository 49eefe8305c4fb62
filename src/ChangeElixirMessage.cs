using CodeControl;

/// <summary>
/// The player's elixir changed.
/// </summary>
public class ChangeElixirMessage : Message
{
    public float Value;
}
