using System;
using System.Text;
using BestHTTP;

/// <summary>
/// The request every service sends: RawData takes the JSON text, and a request that fails (no
/// answer, or a server error status) is also reported through OnError before its callback runs.
/// </summary>
public class CHTTPRequest
{
    public static event Action<string> OnError;

    private readonly HTTPRequest request;

    public CHTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
    {
        request = new HTTPRequest(uri, method, (req, resp) =>
        {
            var failed = req.State == HTTPRequestStates.Error || req.State == HTTPRequestStates.ConnectionTimedOut ||
                req.State == HTTPRequestStates.TimedOut ||
                (req.State == HTTPRequestStates.Finished && resp != null && resp.StatusCode >= 500);
            if (failed && OnError != null)
            {
                OnError(method + " " + uri + ": " + (req.State == HTTPRequestStates.Finished ? resp.StatusCode.ToString() : req.State.ToString()));
            }
            if (callback != null)
            {
                callback(req, resp);
            }
        });
    }

    public string RawData
    {
        set { request.RawData = Encoding.UTF8.GetBytes(value); }
    }

    public void SetHeader(string name, string value)
    {
        request.SetHeader(name, value);
    }

    public void Send()
    {
        Send(true, false);
    }

    public void Send(bool isKeepAlive)
    {
        Send(isKeepAlive, false);
    }

    /// <summary>
    /// The flags are BestHTTP's own pair: keep the connection open, and bypass its cache (the API
    /// calls pass true, the data-server files false).
    /// </summary>
    public void Send(bool isKeepAlive, bool disableCache)
    {
        request.IsKeepAlive = isKeepAlive;
        request.DisableCache = disableCache;
        request.Send();
    }
}
