using SimpleJson;

/// <summary>
/// A player as the realtime server knows him: sent to find a match and received at battle start.
/// </summary>
public class RTViewModel
{
    public RTViewModel()
    {

    }
    public long userId { get; set; }
    public string userName { get; set; }
    public int userArena { get; set; }
    public int userTrophy { get; set; }
    public int userLevel { get; set; }
    public int clanId { get; set; }
    public string clanName { get; set; }
    public bool isFake { get; set; }
    public string version { get; set; }
    /// <summary>
    /// The battle deck as a JSON list of cards.
    /// </summary>
    public string deck { get; set; }

    public JsonObject ToJSONObject()
    {
        JsonObject obj = new JsonObject();
        obj.Add("userId", userId);
        obj.Add("userName", userName);
        obj.Add("userArena", userArena);
        obj.Add("userTrophy", userTrophy);
        obj.Add("userLevel", userLevel);
        obj.Add("clanId", clanId);
        obj.Add("clanName", clanName);
        obj.Add("isFake", isFake);
        obj.Add("version", version);
        obj.Add("deck", deck);
        return obj;
    }
}
