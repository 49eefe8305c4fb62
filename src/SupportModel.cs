/// <summary>
/// Plain data holder for a support request: message, description, contact details, and the player
/// and device it came from.
/// </summary>
public class SupportModel
{
    public SupportModel()
    {

    }

    public int Id { get; set; }
    public string Message { get; set; }
    public int PlayerId { get; set; }
    public string DeviceId { get; set; }
    public string DeviceModel { get; set; }
    public string PhoneOrMail { get; set; }
    public string Description { get; set; }
}
