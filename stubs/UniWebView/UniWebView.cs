// Stand-in for the UniWebView plug-in's web view: "loads" the url without fetching it; no page ever sends a message (no payment completes) unless a test calls ReceiveMessage.
using System;
using System.Collections.Generic;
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

    public void Load()
    {
        string loading = url;
        if (OnLoadBegin != null) OnLoadBegin(this, loading);
        EngineLoop.Post(() =>
        {
            if (autoShowWhenLoadComplete) shown = true;
            if (OnLoadComplete != null) OnLoadComplete(this, true, null);
        });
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

    /// <summary>Tests only: acts as the page sending a message (e.g. path "callback", args["number"] = invoice id).</summary>
    public void ReceiveMessage(string path, Dictionary<string, string> args)
    {
        var message = new UniWebViewMessage { path = path, args = args ?? new Dictionary<string, string>() };
        if (OnReceivedMessage != null) OnReceivedMessage(this, message);
    }
}
