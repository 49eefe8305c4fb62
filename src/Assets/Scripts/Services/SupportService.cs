using System;
using BestHTTP;
using Newtonsoft.Json;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// Sends a support message for the current player; the callback (may be null) gets true when
    /// the server stored it.
    /// </summary>
    public static class SupportService
    {
        public static void SendSupportMessage(SupportModel message, Action<bool> callBack)
        {
            message.PlayerId = ValueUtility.Instance.GetPlayer.PlayerId;
            CHTTPRequest cHTTPRequest = new CHTTPRequest(new Uri(StaticValue.HostName + "api/Support/SendMessage/"), HTTPMethods.Post,
                (request, response) =>
                {
                    var sent = request.State == HTTPRequestStates.Finished && response.IsSuccess && JsonConvert.DeserializeObject<bool>(response.DataAsText);
                    if (callBack != null)
                    {
                        callBack(sent);
                    }
                });
            cHTTPRequest.SetHeader("Content-Type", "application/json");
            cHTTPRequest.RawData = JsonConvert.SerializeObject(message);
            cHTTPRequest.Send(false, true);
        }
    }
}
