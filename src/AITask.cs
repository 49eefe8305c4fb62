/// <summary>
/// A unit the AI has decided to deploy, and the wait before its next decision.
/// </summary>
public class AITask
{
    public CharacterModel Character { get; set; }
    public float Delay { get; set; }
}
