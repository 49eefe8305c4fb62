/// <summary>
/// GetShope sends the chosen member's name as the store query value.
/// </summary>
public enum StoresName
{
    GooglePlay,
    AppStore,
    Cafebazaar,
    Myket,
    SamanKish,
    Amazon
}
