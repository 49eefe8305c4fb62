// Replaces BestHTTP's OnRequestFinishedDelegate (the request's completion callback).
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
