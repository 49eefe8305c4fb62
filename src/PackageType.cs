/// <summary>
/// Its single member Default is 0, which a new PackageModel also holds.
/// </summary>
public enum PackageType
{
    Default
}
