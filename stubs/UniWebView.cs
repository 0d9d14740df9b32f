// Stand-in for the UniWebView plugin: a page is loaded (its URL kept) and shown or hidden; nothing
// is rendered and no script runs. The host can make the page send a "uniwebview://PATH?key=value"
// message (SendMessageFromPage) or press the device back button (PressBack).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public struct UniWebViewMessage
{
    public string RawMessage;
    public string Scheme;
    public string Path;
    public Dictionary<string, string> Args;

    /// <summary>Reads "scheme://path?key=value&amp;key=value".</summary>
    public UniWebViewMessage(string rawMessage)
    {
        RawMessage = rawMessage;
        int schemeEnd = rawMessage.IndexOf("://", StringComparison.Ordinal);
        Scheme = schemeEnd < 0 ? "" : rawMessage.Substring(0, schemeEnd);
        string rest = schemeEnd < 0 ? rawMessage : rawMessage.Substring(schemeEnd + 3);
        string[] pathAndQuery = rest.Split('?', 2);
        Path = Uri.UnescapeDataString(pathAndQuery[0]);
        Args = new Dictionary<string, string>();
        if (pathAndQuery.Length > 1)
            foreach (string pair in pathAndQuery[1].Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                Args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
            }
    }
}

public class UniWebViewNativeResultPayload
{
    public string identifier;
    public string resultCode;
    public string data;
}

public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);
    public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event MessageReceivedDelegate OnMessageReceived;
    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;
    public event KeyCodeReceivedDelegate OnKeyCodeReceived;
    public event ShouldCloseDelegate OnShouldClose;

    public RectTransform ReferenceRectTransform;
    public Color BackgroundColor;
    public string Url { get; private set; }
    public bool Shown { get; private set; }
    bool backButtonEnabled = true;

    /// <summary>
    /// Both page events fire at once here, with status 200 and no real load, unlike UniWebView,
    /// which loads the page asynchronously and raises them later.
    /// </summary>
    public void Load(string url)
    {
        Url = url;
        if (OnPageStarted != null) OnPageStarted(this, url);
        if (OnPageFinished != null) OnPageFinished(this, 200, url);
    }

    public void Reload() { Load(Url); }
    /// <summary>
    /// Stop and CleanCache do nothing in this stub.
    /// </summary>
    public void Stop() { }
    public void CleanCache() { }
    public void SetBackButtonEnabled(bool enabled) { backButtonEnabled = enabled; }
    /// <summary>
    /// Show and Hide only set Shown in this stub. They ignore fade, edge and duration and never
    /// call completionHandler, unlike UniWebView, which calls it when the transition ends.
    /// </summary>
    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null) { Shown = true; return true; }
    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null) { Shown = false; return true; }

    /// <summary>No page script runs here: the answer is a failure.</summary>
    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        if (completionHandler != null) completionHandler(new UniWebViewNativeResultPayload { resultCode = "-1", data = "no script engine" });
    }

    /// <summary>Host: the loaded page navigates to a uniwebview:// URL.</summary>
    public void SendMessageFromPage(string rawMessage)
    {
        if (OnMessageReceived != null) OnMessageReceived(this, new UniWebViewMessage(rawMessage));
    }

    /// <summary>Host: the device back button; the view closes when the handler allows it.</summary>
    public void PressBack()
    {
        if (!backButtonEnabled) return;
        if (OnShouldClose == null || OnShouldClose(this))
        {
            Shown = false;
            Destroy(this);
        }
    }
}
