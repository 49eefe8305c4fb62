// Stand-in for the UniWebView plug-in's web view: fetches the page and leaves it unpaid, sending the page's uniwebview:// link as its message; a test may send the message first with ReceiveMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BestHTTP;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top }

public class UniWebViewMessage
{
    public string path;
    public Dictionary<string, string> args = new Dictionary<string, string>();
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadBeginDelegate(UniWebView webView, string loadingUrl);
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public event LoadBeginDelegate OnLoadBegin;
    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;

    public string url;
    public bool loadOnStart;
    public bool zoomEnable;
    public bool backButtonEnable;
    public bool immersiveMode;
    public bool autoShowWhenLoadComplete;
    public string urlEditorText;
    public bool shown;
    bool messaged;

    public void Load()
    {
        string loading = url;
        if (OnLoadBegin != null) OnLoadBegin(this, loading);
        new HTTPRequest(new Uri(loading), HTTPMethods.Get, (request, response) =>
        {
            if (this == null) return; // a destroyed view raises nothing
            bool success = response != null && response.IsSuccess;
            if (autoShowWhenLoadComplete) shown = true;
            if (OnLoadComplete != null) OnLoadComplete(this, success, success ? null : request.State.ToString());
            // The person leaves the page unpaid: its link back to the game is followed, once per view.
            var link = Regex.Match(success ? response.DataAsText : "", "uniwebview://([^?\"]*)\\?([^\"]*)");
            if (link.Success && !messaged)
                ReceiveMessage(link.Groups[1].Value, link.Groups[2].Value.Split('&').Select(a => a.Split('=')).ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : ""));
        }).Send();
    }

    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        shown = true;
        if (finishAction != null) finishAction();
    }

    public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        shown = false;
        if (finishAction != null) finishAction();
    }

    public void SetUrlEditorText(string text) { urlEditorText = text; }

    /// <summary>Acts as the page sending a message (e.g. path "callback", args["number"] = invoice id); tests call it to answer first.</summary>
    public void ReceiveMessage(string path, Dictionary<string, string> args)
    {
        messaged = true;
        var message = new UniWebViewMessage { path = path, args = args ?? new Dictionary<string, string>() };
        if (OnReceivedMessage != null) OnReceivedMessage(this, message);
    }
}
