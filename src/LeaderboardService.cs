/*
 * Requests the current player's leaderboard with one GET to StaticValue.HostName plus
 * api/Leaderboard/ and the player id, then passes the deserialized LeaderboardViewModel to
 * callBack.
 */
using BestHTTP;
using Newtonsoft.Json;
using System;

 public static class LeaderboardService
{
    public static void GetTops(Action<LeaderboardViewModel> callBack)
    {
        LeaderboardViewModel tops = new LeaderboardViewModel();
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Leaderboard/" + ValueUtility.Instance.GetPlayer.PlayerId), HTTPMethods.Get,
            (request, response) =>
            {
                // Only Finished yields a model, parsed without a status check, while pending and
                // failed states both pass null, so callers must treat null as no data.
                switch (request.State)
                {
                    case HTTPRequestStates.Initial:
                    case HTTPRequestStates.Queued:
                    case HTTPRequestStates.Processing:
                        callBack(null);
                        break;

                    case HTTPRequestStates.Finished:
                        tops = JsonConvert.DeserializeObject<LeaderboardViewModel>(response.DataAsText);
                        callBack(tops);
                        break;


                    case HTTPRequestStates.Error:
                    case HTTPRequestStates.Aborted:
                    case HTTPRequestStates.ConnectionTimedOut:
                    case HTTPRequestStates.TimedOut:
                        callBack(null);
                        break;

                }
            });
        cHTTPRequest.Send(false);
    }
}
