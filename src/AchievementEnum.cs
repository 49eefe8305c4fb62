/// <summary>
/// An enum with no members, so only the default value 0 exists.
/// </summary>
public enum AchievementEnum
{
}
