/// <summary>
/// An analytics user property set in the inspector; the code reads none of its fields.
/// </summary>
[System.Serializable]
public class UserProperty
{
}
