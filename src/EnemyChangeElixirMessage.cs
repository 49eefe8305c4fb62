using CodeControl;

/// <summary>
/// The opponent's elixir changed.
/// </summary>
public class EnemyChangeElixirMessage : Message
{
    public float Value;
}
