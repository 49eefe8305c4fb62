/// <summary>
/// A named value from the server config.
/// </summary>
public class StaticValueModel
{
    public StaticValueModel()
    {

    }
    public string Name { get; set; }
    public string Value { get; set; }
}
