/// <summary>
/// Video-ad providers, one enum value for each provider name.
/// </summary>
public enum VidAdsProviders
{
    Fyber,
    Tapjoy,
    Tapsell
}
