/// <summary>
/// Type of PomeloScript.load; nothing in the project reads or sets it beyond null.
/// </summary>
public class LoadScene
{
}
