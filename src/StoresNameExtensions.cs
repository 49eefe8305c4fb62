/// <summary>
/// IsSoomlaMarket is true for every StoresName value except SamanKish.
/// </summary>
public static class StoresNameExtensions
{
    public static bool IsSoomlaMarket(this StoresName store)
    {
        return store != StoresName.SamanKish;
    }
}
