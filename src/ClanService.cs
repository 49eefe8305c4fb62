using System;
using System.Collections.Generic;
using UnityEngine;
using BestHTTP;
using Newtonsoft.Json;

public class ClanService : MonoBehaviour
{

    /// <summary>
    /// The callback has no argument and runs both on success and on every failure, so the caller
    /// cannot tell them apart.
    /// </summary>
    public static void SendMessageClan(MessageModel messageModel, Action callBack = null)
    {
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/SendMessage/"), HTTPMethods.Post,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        // The body is read but not used; only completion is reported.
                        string txt = response.DataAsText;
                        if (callBack != null)
                        {
                            callBack();
                        }
                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }

                // Something went wrong
                if (callBack != null)
                {
                    callBack();
                }
            });

        // Kind of a hackish way to call the server's api and use JSON serialization
        request.SetHeader("Content-Type", "application/json");
        request.RawData = JsonConvert.SerializeObject(messageModel);
        // The same fire-and-forget send is used by every call in this class; results arrive only
        // through the callback.
        request.Send(false, true);
    }

    /// <summary>
    /// Reports the server's integer answer, or -1 when the body is not an integer or the request
    /// failed; a server that returns -1 itself is indistinguishable from a failure.
    /// </summary>
    public static void SendInboxMessage(InboxMessagModel messageModel, int clanId, Action<int> callback)
    {
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/SendMessageClanMembers/?clanId=" + clanId), HTTPMethods.Post,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        string txt = response.DataAsText;
                        int result = 0;
                        // TryParse accepts surrounding whitespace and a sign but not a JSON-quoted
                        // number, so a body such as "\"5\"" gives -1.
                        if (int.TryParse(txt, out result))
                        {
                            callback(result);
                        }
                        else
                            callback(-1);
                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }

                // Something went wrong
                callback(-1);
            });

        // Kind of a hackish way to call the server's api and use JSON serialization
        request.SetHeader("Content-Type", "application/json");
        request.RawData = JsonConvert.SerializeObject(messageModel);
        request.Send(false, true);
    }

    /// <summary>
    /// Sends no body; both ids travel only in the query string. Any integer answer, including 0 or
    /// negative values, is passed through unchanged.
    /// </summary>
    public static void Donate(int senderId, int messageId, Action<int> callBack)
    {
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/Donate/?messageId=" + messageId + "&senderId=" + senderId), HTTPMethods.Post,
           (originalRequest, response) =>
           {
               switch (originalRequest.State)
               {
                   // The request finished without any problem.
                   case HTTPRequestStates.Finished:
                       string txt = response.DataAsText;
                       int result = 0;
                       if (int.TryParse(txt, out result))
                       {
                           callBack(result);
                       }
                       else
                           callBack(-1);
                       return;
                   // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                   case HTTPRequestStates.Error:
                       break;
                   // The request aborted, initiated by the user.
                   case HTTPRequestStates.Aborted:
                       break;
                   // Connecting to the server is timed out.
                   case HTTPRequestStates.ConnectionTimedOut:
                       break;
                   // The request didn't finished in the given time.
                   case HTTPRequestStates.TimedOut:
                       break;
               }

               // Something went wrong
               callBack(-1);
           });

        request.Send(false, true);
    }

    public static void GetClanMessage(int? clanId, int messageId, int playerId, Action<List<MessageModel>> callback)
    {
        // A null clan id is sent as 0; without this the concatenation would write an empty value
        // into the query string.
        clanId = (clanId == null) ? 0 : clanId;
        List<MessageModel> messages = new List<MessageModel>();
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/GetLastMessages/?messageId=" + messageId + "&clanId=" + clanId + "&playerId=" + playerId), HTTPMethods.Get,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        // Every '$' is removed from the text before parsing, including any inside
                        // message contents, so a '$' typed in chat never comes back.
                        messages = JsonConvert.DeserializeObject<List<MessageModel>>(response.DataAsText.Replace("$", string.Empty));
                        callback(messages);
                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                // Failures report null, while a successful empty answer reports an empty list, so
                // callers must check for null.
                callback(null);

            });

        request.Send(false, true);
    }

    /// <summary>
    /// playerId goes in the query string while the clan itself is the JSON body; the endpoint path
    /// is spelled as the server expects it, so it must not be corrected here alone.
    /// </summary>
    public static void CreateClan(ClanModel clan, Action<int> callBack, int playerId)
    {

        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/clanapi/CreatClan/?se=hi&playerId=" + playerId), HTTPMethods.Post,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        int result = 0;
                        string txt = response.DataAsText;

                        if (int.TryParse(txt, out result))
                        {
                            callBack(result);
                        }
                        else
                            callBack(-1);
                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }

                // Something went wrong
                callBack(-1);
            });

        // Kind of a hackish way to call the server's api and use JSON serialization
        request.SetHeader("Content-Type", "application/json");
        request.RawData = JsonConvert.SerializeObject(clan);
        request.Send(false, true);
    }

    /// <summary>
    /// Uses PUT with the whole clan serialized as the body; the result follows the same
    /// integer-or-minus-one rule as the other calls.
    /// </summary>
    public static void UpdateClan(ClanModel clan, Action<int> callBack)
    {
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/clanapi/ClanUpdate/"), HTTPMethods.Put,
           (originalRequest, response) =>
           {
               switch (originalRequest.State)
               {
                   // The request finished without any problem.
                   case HTTPRequestStates.Finished:
                       int result = 0;
                       string txt = response.DataAsText;
                       if (int.TryParse(txt, out result))
                       {
                           callBack(result);
                       }
                       else
                           callBack(-1);

                       return;
                   // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                   case HTTPRequestStates.Error:
                       break;
                   // The request aborted, initiated by the user.
                   case HTTPRequestStates.Aborted:
                       break;
                   // Connecting to the server is timed out.
                   case HTTPRequestStates.ConnectionTimedOut:
                       break;
                   // The request didn't finished in the given time.
                   case HTTPRequestStates.TimedOut:
                       break;
               }

               // Something went wrong
               callBack(-1);
           });

        // Kind of a hackish way to call the server's api and use JSON serialization
        request.SetHeader("Content-Type", "application/json");
        request.RawData = JsonConvert.SerializeObject(clan);
        request.Send(false, true);
    }

    /// <summary>
    /// Join is sent as PUT with no body; the ids are only in the query.
    /// </summary>
    public static void Join(int clanId, int playerId, Action<int> callBack)
    {

        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/AddMember/?clanId=" + clanId + "&playerId=" + playerId), HTTPMethods.Put,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        string txt = response.DataAsText;
                        int result = 0;
                        if (int.TryParse(txt, out result))
                        {
                            callBack(result);
                        }
                        else
                            callBack(-1);

                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                callBack(-1);
                // Something went wrong
            });

        request.Send(false, true);

    }

    public static void SearchClan(string name, Action<List<ClanModel>> callBack)
    {
        List<ClanModel> clanList = new List<ClanModel>();
        // The name is appended unescaped, so spaces, '&' or '#' in it change the query the server
        // sees. id=0 and perOrNot=-1 select name search on this endpoint, as opposed to the id
        // lookups below.
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/GetClanInfo/?id=0&perOrNot=-1&name=" + name), HTTPMethods.Get,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        // A null body or "null" leaves the caller with null; a malformed body
                        // throws here and the callback is not run.
                        clanList = JsonConvert.DeserializeObject<List<ClanModel>>(response.DataAsText);

                        callBack(clanList);

                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                // On failure the caller receives the empty list created above, not null, so it
                // cannot tell a failed search from one with no results.
                callBack(clanList);
                // Something went wrong
            });

        request.Send(false, true);

    }

    public static void GetClanInfo(int clanId, Action<ClanModel> callBack)
    {
        List<ClanModel> clanList = new List<ClanModel>();
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/GetClanInfo/?id=" + clanId + "&perOrNot=1&name=No"), HTTPMethods.Get,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        // Only the first clan of the returned list is used; the deserialized list
                        // can be null for a body of "null", which the check below treats as empty.
                        clanList = JsonConvert.DeserializeObject<List<ClanModel>>(response.DataAsText);

                        // Unlike the other calls this breaks instead of returning, so success and
                        // failure share the single callback site below.
                        break;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                // Reached on success and on every failure state; on failure clanList is still the
                // empty list made above, so the caller gets null rather than an exception.
                if (clanList != null && clanList.Count != 0)
                {
                    callBack(clanList[0]);
                }
                else
                    callBack(null);
            });

        request.Send(false, true);
    }

    public static void GetAllInfo(int clanId, Action<ClanModel> callBack)
    {
        List<ClanModel> clanList = new List<ClanModel>();
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/GetClanInfo/?id=" + clanId + "&perOrNot=0&name=No"), HTTPMethods.Get,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        clanList = JsonConvert.DeserializeObject<List<ClanModel>>(response.DataAsText);

                        break;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                // Same shape as GetClanInfo: the first element on success, null on failure or an
                // empty answer. The two differ only in the perOrNot value, 0 here and 1 there.
                if (clanList != null && clanList.Count != 0)
                {
                    callBack(clanList[0]);
                }
                else
                    callBack(null);
            });

        request.Send(false, true);
    }

    public static void GetNextRequstTime(int playerId, Action<long> callBack)
    {

        // The trailing No=no is sent as part of the request and appears unused by this method; the
        // value returned is passed to the caller as a long.
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/NextRequest/?playerId=" + playerId + "&No=no"), HTTPMethods.Get,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:

                        // The body must be a bare JSON number; a malformed body makes
                        // DeserializeObject throw inside the callback and no fallback value is
                        // delivered.
                        long ticks = JsonConvert.DeserializeObject<long>(response.DataAsText);

                        callBack(ticks);

                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                // Fallback on any failure is the tick count of 18 hours, 18 * 36,000,000,000 =
                // 648,000,000,000 ticks, a different unit and size from the offline value of 250
                // passed above.
                callBack(TimeSpan.FromHours(18).Ticks);
                // Something went wrong
            });

        // When offline the caller gets 250 right away and no request is sent.
        if (ValueUtility.Instance.GetOffline) callBack(250L);
        else request.Send(false, true);

    }

    public static void Leave(int playerId, Action<int> callBack)
    {

        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/LeftClan/?playerId=" + playerId), HTTPMethods.Put,
            (originalRequest, response) =>
            {
                // Only this call wraps its handling in a try; any exception thrown by callBack,
                // including the one after -1 is passed, is swallowed silently.
                try
                {
                    switch (originalRequest.State)
                    {
                        // The request finished without any problem.
                        case HTTPRequestStates.Finished:
                            string txt = response.DataAsText;
                            int result = 0;
                            if (int.TryParse(txt, out result))
                            {
                                callBack(result);
                            }
                            else
                                callBack(-1);

                            return;
                        // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                        case HTTPRequestStates.Error:
                            break;
                        // The request aborted, initiated by the user.
                        case HTTPRequestStates.Aborted:
                            break;
                        // Connecting to the server is timed out.
                        case HTTPRequestStates.ConnectionTimedOut:
                            break;
                        // The request didn't finished in the given time.
                        case HTTPRequestStates.TimedOut:
                            break;
                    }
                    // Reached only for the failure states, because the Finished case returns
                    // first.
                    callBack(-1);
                }
                catch (Exception) { }
            });

        request.Send(false, true);

    }

    /// <summary>
    /// clanId is a nullable long; when null it is written as an empty value in the query string
    /// rather than as 0, unlike GetClanMessage.
    /// </summary>
    public static void AcceptJoin(long? clanId, int memberId, int adminId, Action<int> callBack)
    {

        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/AcceptJoin/?clanId=" + clanId + "&MemberId=" + memberId + "&AdminId=" + adminId), HTTPMethods.Post,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        int result = 0;
                        string txt = response.DataAsText;
                        if (int.TryParse(txt, out result))
                        {
                            callBack(result);
                        }
                        else
                            callBack(-1);

                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                callBack(-1);
                // Something went wrong
            });

        request.Send(false, true);

    }
    /// <summary>
    /// Same nullable clanId rule as AcceptJoin; this one names the join request by messageId, not
    /// by member id.
    /// </summary>
    public static void DenyJoin(long? clanId, int messageId, int adminId, Action<int> callBack)
    {

        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/DenyJoin/?clanId=" + clanId + "&messageId=" + messageId + "&adminId=" + adminId), HTTPMethods.Post,
            (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    // The request finished without any problem.
                    case HTTPRequestStates.Finished:
                        int result = 0;
                        string txt = response.DataAsText;
                        if (int.TryParse(txt, out result))
                        {
                            callBack(result);
                        }
                        else
                            callBack(-1);

                        return;
                    // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                    case HTTPRequestStates.Error:
                        break;
                    // The request aborted, initiated by the user.
                    case HTTPRequestStates.Aborted:
                        break;
                    // Connecting to the server is timed out.
                    case HTTPRequestStates.ConnectionTimedOut:
                        break;
                    // The request didn't finished in the given time.
                    case HTTPRequestStates.TimedOut:
                        break;
                }
                callBack(-1);
                // Something went wrong
            });

        request.Send(false, true);

    }

    /// <summary>
    /// Promote, demote and kick take long ids and use PUT; the parameter order differs between
    /// them: KickMember takes clanId before senderId.
    /// </summary>
    public static void PromotePlayer(long playerId, long senderId, long clanId, Action<int> callBack)
    {
        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/PromotePlayer/?PlayerId=" + playerId + "&senderId=" + senderId + "&clanId=" + clanId),
                   HTTPMethods.Put,
                   (originalRequest, response) =>
                   {
                       switch (originalRequest.State)
                       {
                           // The request finished without any problem.
                           case HTTPRequestStates.Finished:
                               int result = 0;
                               string txt = response.DataAsText;
                               if (int.TryParse(txt, out result))
                               {
                                   callBack(result);
                               }
                               else
                                   callBack(-1);

                               return;
                           // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                           case HTTPRequestStates.Error:
                               break;
                           // The request aborted, initiated by the user.
                           case HTTPRequestStates.Aborted:
                               break;
                           // Connecting to the server is timed out.
                           case HTTPRequestStates.ConnectionTimedOut:
                               break;
                           // The request didn't finished in the given time.
                           case HTTPRequestStates.TimedOut:
                               break;
                       }
                       callBack(-1);
                       // Something went wrong
                   });

        request.Send(false, true);
    }
    public static void DemotePlayer(long playerId, long senderId, long clanId, Action<int> callBack)
    {

        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/DemotePlayer/?PlayerId=" + playerId + "&senderId=" + senderId + "&clanId=" + clanId),
                   HTTPMethods.Put,
                   (originalRequest, response) =>
                   {
                       switch (originalRequest.State)
                       {
                           // The request finished without any problem.
                           case HTTPRequestStates.Finished:
                               int result = 0;
                               string txt = response.DataAsText;
                               if (int.TryParse(txt, out result))
                               {
                                   callBack(result);
                               }
                               else
                                   callBack(-1);

                               return;
                           // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                           case HTTPRequestStates.Error:
                               break;
                           // The request aborted, initiated by the user.
                           case HTTPRequestStates.Aborted:
                               break;
                           // Connecting to the server is timed out.
                           case HTTPRequestStates.ConnectionTimedOut:
                               break;
                           // The request didn't finished in the given time.
                           case HTTPRequestStates.TimedOut:
                               break;
                       }
                       callBack(-1);
                       // Something went wrong
                   });

        request.Send(false, true);
    }

    /// <summary>
    /// Note the argument order here is playerId, clanId, senderId, unlike PromotePlayer and
    /// DemotePlayer; swapping them still compiles because all three are long.
    /// </summary>
    public static void KickMember(long playerId, long clanId, long senderId, Action<int> callBack)
    {

        CHTTPRequest request = new CHTTPRequest(new Uri(StaticValue.HostName + "api/ClanApi/KickMember/?PlayerId=" + playerId + "&clanId=" + clanId + "&SenderId=" + senderId),
                  HTTPMethods.Put,
                  (originalRequest, response) =>
                  {
                      switch (originalRequest.State)
                      {
                          // The request finished without any problem.
                          case HTTPRequestStates.Finished:
                              int result = 0;
                              string txt = response.DataAsText;
                              if (int.TryParse(txt, out result))
                              {
                                  callBack(result);
                              }
                              else
                                  callBack(-1);

                              return;
                          // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                          case HTTPRequestStates.Error:
                              break;
                          // The request aborted, initiated by the user.
                          case HTTPRequestStates.Aborted:
                              break;
                          // Connecting to the server is timed out.
                          case HTTPRequestStates.ConnectionTimedOut:
                              break;
                          // The request didn't finished in the given time.
                          case HTTPRequestStates.TimedOut:
                              break;
                      }
                      // Reached for every non-Finished state, including user aborts, so an abort
                      // is also reported to the caller as -1.
                      callBack(-1);
                      // Something went wrong
                  });

        request.Send(false, true);

    }
}
