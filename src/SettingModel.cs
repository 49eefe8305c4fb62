/// <summary>
/// The player's switches, sent as the ChangeSetting body.
/// </summary>
public class SettingModel
{
    public SettingModel()
    {

    }
    public bool Music { get; set; }
    public bool SFX { get; set; }
    public bool Notifications { get; set; }
    public bool LinkToMobile { get; set; }
}
