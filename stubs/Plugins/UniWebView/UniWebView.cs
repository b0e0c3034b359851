// Stand-in for UniWebView 2 (a web-view renderer): fetches the game server's pages it is asked to load (logging each address, status and title; an outside page is taken as shown, unfetched), reports each load when it arrives, records whether it is shown, and draws nothing; only the members the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public enum UniWebViewOrientation { Portrait, LandScape }

public class UniWebViewEdgeInsets
{
    public int top, left, bottom, right;

    public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
    {
        this.top = top;
        this.left = left;
        this.bottom = bottom;
        this.right = right;
    }
}

/// <summary>A link with a registered scheme that the page opened, e.g. "myscheme:payload".</summary>
public class UniWebViewMessage
{
    public string rawMessage;
    public string scheme;
}

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event ReceivedMessageDelegate OnReceivedMessage;
    public event WebViewShouldCloseDelegate OnWebViewShouldClose;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

    public static string userAgent;
    public static readonly List<string> internalDomains = new List<string>();

    public bool autoShowWhenLoadComplete = true;
    /// <summary>Whether the device's back key may close the view.</summary>
    public bool backButtonEnable = true;
    /// <summary>The last URL given to Load, or null before it.</summary>
    public string url;
    /// <summary>Every URL given to Load, in order.</summary>
    public readonly List<string> loadedUrls = new List<string>();
    public bool isShowing;
    /// <summary>Every script given to AddJavaScript, in order; no page runs them.</summary>
    public readonly List<string> addedJavaScripts = new List<string>();
    /// <summary>The insets the InsetsForScreenOreitation handler gave when the view was last shown.</summary>
    public UniWebViewEdgeInsets insets;

    static UniWebView()
    {
        PlayerLoop.OnReset += () => { userAgent = null; internalDomains.Clear(); };
    }

    public static void SetUserAgent(string value) => userAgent = value;

    public static void AddInternalDomains(string[] domains) => internalDomains.AddRange(domains);

    /// <summary>The page the view shows: its address, the HTTP status and the text of its &lt;title&gt;.</summary>
    public int status;
    public string title;

    /// <summary>The page is fetched (HTTP GET); when it arrives OnLoadComplete is raised on the loop with success for
    /// status 200, then the view is shown when autoShowWhenLoadComplete is set. An address that is not http(s) fails.</summary>
    public void Load(string url)
    {
        this.url = url;
        loadedUrls.Add(url);
        int generation = PlayerLoop.Generation;
        System.Threading.Tasks.Task.Run(async () =>
        {
            int code = 0;
            string page = "";
            // Only the game server's own pages (on this machine) are fetched; an outside page counts as shown, unread.
            bool local = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsLoopback;
            if (!local && uri != null && (uri.Scheme == "http" || uri.Scheme == "https")) code = 200;
            else try
            {
                using var response = await s_Http.GetAsync(url);
                code = (int)response.StatusCode;
                page = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is InvalidOperationException || e is ArgumentException || e is System.Threading.Tasks.TaskCanceledException || e is UriFormatException) { }
            PlayerLoop.Post(() =>
            {
                if (this == null || generation != PlayerLoop.Generation)
                    return;
                status = code;
                int start = page.IndexOf("<title>", StringComparison.OrdinalIgnoreCase), end = page.IndexOf("</title>", StringComparison.OrdinalIgnoreCase);
                title = start >= 0 && end > start ? page.Substring(start + 7, end - start - 7) : "";
                Debug.Log("[webview] " + url + " " + (code == 0 ? "unreachable" : !local ? "(outside page, not fetched)" : code + " \"" + title + "\""));
                OnLoadComplete?.Invoke(this, code == 200, code == 200 ? null : "HTTP " + code);
                if (code == 200 && autoShowWhenLoadComplete && this != null)
                    Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
            });
        });
    }

    static readonly System.Net.Http.HttpClient s_Http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(20) };

    public void AddJavaScript(string javaScript)
    {
        addedJavaScripts.Add(javaScript);
    }

    /// <summary>Shows the view; finishAction runs on the next frame.</summary>
    public void Show(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        isShowing = true;
        if (InsetsForScreenOreitation != null)
            insets = InsetsForScreenOreitation(this, Screen.width > Screen.height ? UniWebViewOrientation.LandScape : UniWebViewOrientation.Portrait);
        if (finishAction != null)
            PlayerLoop.Post(finishAction);
    }

    /// <summary>Hides the view; finishAction runs on the next frame.</summary>
    public void Hide(bool fade, UniWebViewTransitionEdge direction, float duration, Action finishAction)
    {
        isShowing = false;
        if (finishAction != null)
            PlayerLoop.Post(finishAction);
    }

    /// <summary>The device's back key (while backButtonEnable) asks OnWebViewShouldClose whether to close the shown view, and hides it on true.</summary>
    void Update()
    {
        if (isShowing && backButtonEnable && Input.GetKeyUp(KeyCode.Escape) && OnWebViewShouldClose != null && OnWebViewShouldClose(this))
            Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
    }
}

/// <summary>The native side of UniWebView: the URL schemes each game object's web view hands back as messages.</summary>
public static class UniWebViewPlugin
{
    public static readonly Dictionary<string, List<string>> urlSchemes = new Dictionary<string, List<string>>();

    static UniWebViewPlugin()
    {
        PlayerLoop.OnReset += () => urlSchemes.Clear();
    }

    public static void AddUrlScheme(string name, string scheme)
    {
        if (!urlSchemes.TryGetValue(name, out List<string> schemes))
            urlSchemes[name] = schemes = new List<string>();
        if (!schemes.Contains(scheme))
            schemes.Add(scheme);
    }
}
