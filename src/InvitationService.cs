/*
 * Fetches a player's invitation list, fetches the chest and cards tied to one invitation, and
 * submits an invite code, each with a GET request to StaticValue.HostName. Each method builds its
 * URL by concatenation, gives CHTTPRequest a callback lambda and sends it. The lambda switches on
 * the request state. Only Finished produces a deserialized result, and every other handled state
 * passes null to callBack. GetList and SendCode read ValueUtility.Instance.GetPlayer, which must
 * be non-null.
 */
using BestHTTP;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

public class InvitationService : UnityEngine.MonoBehaviour
{
    public InvitationService()
    {
    }

    public static void GetList(Action<List<InvitationModel>> callBack)
    {
        List<InvitationModel> invts = new List<InvitationModel>();
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Invitation/GetList/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId), HTTPMethods.Get,
            (request, response) =>
        {
            // If this runs before the request finishes, the caller gets null just as on failure,
            // so a null result cannot tell pending from failed.
            switch (request.State)
            {
                case HTTPRequestStates.Initial:
                case HTTPRequestStates.Queued:
                case HTTPRequestStates.Processing:
                    callBack(null);
                    break;

                case HTTPRequestStates.Finished:
                    // The body is deserialized whatever the HTTP status, and a body that is not a
                    // JSON array makes JsonConvert throw instead of reaching callBack.
                    invts = JsonConvert.DeserializeObject<List<InvitationModel>>(response.DataAsText);
                    callBack(invts);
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
    public static void GetChest(int InvitationModelId, Action<Tuple<ChestModel, List<CardModel>>> callBack)
    {
        // The invitation id is the only input, so no player id is sent: an id of 5 gives a query
        // ending in ?InvitationModelId=5.
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Invitation/GetChest/?InvitationModelId=" + InvitationModelId), HTTPMethods.Get,
            (request, response) =>
            {
                switch (request.State)
                {
                    case HTTPRequestStates.Initial:
                    case HTTPRequestStates.Queued:
                    case HTTPRequestStates.Processing:
                        callBack(null);
                        break;

                    case HTTPRequestStates.Finished:
                        // The JSON must match Newtonsoft's Tuple shape, with Item1 holding the
                        // chest and Item2 the card list.
                        Tuple<ChestModel, List<CardModel>> chest = JsonConvert.DeserializeObject<Tuple<ChestModel, List<CardModel>>>(response.DataAsText);
                        callBack(chest);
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

    public static void SendCode(string InvitationCode, Action<ResponseModel> callBack)
    {
        ResponseModel res = new ResponseModel();
        // The code is appended after the player id as given, so playerId 7 with code AB12 gives
        // AddToList/?playerId=7&inviteCode=AB12.
        CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Invitation/AddToList/?playerId=" + ValueUtility.Instance.GetPlayer.PlayerId + "&inviteCode=" + InvitationCode), HTTPMethods.Get,
            (request, response) =>
            {
                switch (request.State)
                {
                    case HTTPRequestStates.Initial:
                    case HTTPRequestStates.Queued:
                    case HTTPRequestStates.Processing:
                        callBack(null);
                        break;
                    case HTTPRequestStates.Finished:
                        // Only SendCode checks IsSuccess, so a finished non-success response
                        // yields null instead of being parsed.
                        if (response.IsSuccess)
                        {
                            res = JsonConvert.DeserializeObject<ResponseModel>(response.DataAsText);
                            callBack(res);
                        }
                        else
                        {
                            callBack(null);
                        }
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
