using System;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;

/// <summary>
/// Achievement requests. The int answers are negative when the server refused or the request
/// failed.
/// </summary>
public static class AchievementService
{
    /// <summary>
    /// The callback gets the player's achievements, or null on failure.
    /// </summary>
    public static void GetAchievements(int playerId, Action<List<AchievementsModel>> callBack)
    {
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Achievement/GetAchievements/?playerId=" + playerId), HTTPMethods.Get,
            (request, response) =>
            {
                if (request.State == HTTPRequestStates.Finished && response.IsSuccess)
                {
                    callBack(JsonConvert.DeserializeObject<List<AchievementsModel>>(response.DataAsText));
                    return;
                }
                callBack(null);
            });
        cHTTPRequest.Send(false, true);
    }

    /// <summary>
    /// Claims the reward of a finished achievement: 1 when claimed, -1 when refused.
    /// </summary>
    public static void Complete(int playerId, int achievementsModelId, Action<int> callBack)
    {
        Send(StaticValue.HostName + "api/Achievement/Complete/?playerId=" + playerId + "&achievementsModelId=" + achievementsModelId, callBack);
    }

    /// <summary>
    /// Reports that the player reached level in that achievement; answers the progress, or -1.
    /// </summary>
    public static void SendAchievment(int playerId, AchievementEnum type, int level, Action<int> callBack)
    {
        Send(StaticValue.HostName + "api/Achievement/SendAchievement/?playerId=" + playerId + "&type=" + type + "&level=" + level, callBack);
    }

    static void Send(string url, Action<int> callBack)
    {
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(url), HTTPMethods.Put,
            (request, response) =>
            {
                int result;
                if (request.State == HTTPRequestStates.Finished && response.IsSuccess && int.TryParse(response.DataAsText, out result))
                {
                    callBack(result);
                    return;
                }
                callBack(-1);
            });
        cHTTPRequest.Send(false, true);
    }
}
