/*
 * Wraps a UniWebView component that is created on demand and destroyed on close. OpenPage first
 * requests the server's /check URL, then creates the view if needed, builds the page URL and loads
 * it. The view stays hidden until OnLoadComplete reports success. Pages send messages back through
 * a custom URL scheme that CallFromJS decodes and raises as OnJSCallback. A failed check, a failed
 * load and an app pause all end in Close, which restores the touch timer and the blocker.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using UniRx;
using UniRx.Diagnostics;

public class WebView : SingletonMonoBehaviour<WebView>
{
    /// <summary>
    /// Null until Init runs, and null again after Close destroys the component. OpenPage and
    /// OpenDebugMenu test it to decide whether to call Init.
    /// </summary>
    [HideInInspector]
    public UniWebView uniWebView;
    /// <summary>
    /// Invoked when the view asks to close, when a load fails, or when the app pauses. OnLoadFailed
    /// overwrites it with Close.
    /// </summary>
    public Action OnClose;
    public event Action<Dictionary<string, object>> OnJSCallback;

    protected void Init()
    {
        uniWebView = gameObject.AddComponent<UniWebView>();
        UniWebView.SetUserAgent(HttpClient.GetUserAgent() + "; Mobile");
        UniWebViewPlugin.AddUrlScheme(gameObject.name, "soularms");
        UniWebView.AddInternalDomains(HttpClient.InternalDomains);

        // Turning off automatic showing means only OnLoadComplete shows the page, and only on
        // success, so a failed load never becomes visible.
        uniWebView.autoShowWhenLoadComplete = false;
        uniWebView.OnReceivedMessage += OnReceivedMessage;
        uniWebView.OnLoadComplete += OnLoadComplete;
        uniWebView.OnWebViewShouldClose += OnWebViewShouldClose;
        uniWebView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
        uniWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
        // Each handler is removed before it is added because Init runs again after every Close.
        // Without the removal, each JS message would reach the same handler more than once after a
        // reopen.
        OnJSCallback -= SNSTools.ShareToLine;
        OnJSCallback += SNSTools.ShareToLine;
        OnJSCallback -= SNSTools.ShareToTwitter;
        OnJSCallback += SNSTools.ShareToTwitter;
        OnJSCallback -= SNSTools.SendMail;
        OnJSCallback += SNSTools.SendMail;
        OnJSCallback -= NewsTools.OnReadInformation;
        OnJSCallback += NewsTools.OnReadInformation;
        OnJSCallback -= PlaySE;
        OnJSCallback += PlaySE;
    }

    public void OpenPage(string page_path, Action onOpen = null)
    {
        // The blocker is cleared by Close, by OnWebViewShouldClose after 0.7 seconds, or by
        // closeWithState.
        UiManager.instance.SetBlocker(true);

        // The /check request gates the page. On a WWW error, OnLoadFailed shows an error dialog
        // and no page is loaded.
        ObservableWWW.Get(HttpClient.baseUrl + "/check")
            .CatchIgnore((WWWErrorException ex) =>
            {
                OnLoadFailed(uniWebView, string.Empty);
            })
            .Subscribe(body =>
        {
            InputManager.instance._IsTouchTimerDisable = true;

            if (uniWebView == null)
            {
                Init();
            }

            // If Init still produced no view, onOpen runs anyway before Close, so the caller's
            // follow-up happens in either case.
            if (uniWebView == null)
            {
                if (onOpen != null)
                {
                    onOpen();
                }
                Close();
                return;
            }

            gameObject.SetActive(true);

            // Example: page_path "/news" loads baseUrl + "/news", a path starting with "http" is
            // used unchanged, and a null or empty path loads an empty URL.
            string url = null;
            if (string.IsNullOrEmpty(page_path))
            {
                url = string.Empty;
            }
            else if (page_path.StartsWith("http"))
            {
                url = page_path;
            }
            else
            {
                url = HttpClient.baseUrl + page_path;
            }

            uniWebView.Load(url);

            if (onOpen != null)
            {
                onOpen();
            }
        });
    }

    /// <summary>
    /// Loads the /debug page directly, without the /check request or the blocker.
    /// </summary>
    public void OpenDebugMenu()
    {
        if (uniWebView == null)
        {
            Init();
        }

        if (uniWebView == null)
        {
            return;
        }

        gameObject.SetActive(true);

        string url = HttpClient.baseUrl + "/debug";
        uniWebView.Load(url);
    }

    /// <summary>
    /// The payload is base64 of UTF-8 text. Only text that starts with "{" is deserialized as a
    /// JSON object and passed to every OnJSCallback subscriber.
    /// </summary>
    protected void CallFromJS(string base64_msg)
    {
        byte[] body = Convert.FromBase64String(base64_msg);
        string json = Encoding.UTF8.GetString(body);

        if (json.StartsWith("{"))
        {
            Dictionary<string, object> data = (Dictionary<string, object>)DataSerializer.Deserialize(json);
            if (OnJSCallback != null)
            {
                OnJSCallback(data);
            }
        }
    }

    public void Close()
    {
        InputManager.instance._IsTouchTimerDisable = false;

        UiManager.instance.SetBlocker(false);
        // Destroying the component and setting the field to null makes the next OpenPage or
        // OpenDebugMenu call Init again.
        if (uniWebView != null)
        {
            uniWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
            Destroy(uniWebView);
            uniWebView = null;
        }
    }

    /// <summary>
    /// Ignores its argument and does the same as Close.
    /// </summary>
    public void FinishWebView(string value)
    {
        Close();
    }

    bool OnWebViewShouldClose(UniWebView webView)
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
        1, 2);
        // Input stays blocked for 0.7 seconds while the view closes and is then released.
        // Returning true accepts the close request.
        UiManager.instance.SetBlocker(true);
        GameCoreRoot.instance.WaitThenCallbackRoutine(0.7f, () =>
        {
            UiManager.instance.SetBlocker(false);
        });
        if (OnClose != null)
        {
            OnClose();
        }

        return true;
    }

    void OnLoadFailed(UniWebView webView, string errorMessage)
    {
        // Pointing OnClose at Close makes the dialog button, through OnWebViewShouldClose, destroy
        // the view and clear the blocker that OpenPage set. Any OnClose set earlier is replaced.
        OnClose = Close;
        Action callback = () =>
        {
            OnWebViewShouldClose(webView);
        };
        DialogManager.OpenDialogOneButton("通信エラー",
                                          "通信エラーが発生しました。\n\n電波の良い所で再度お試しください。",
                                          "OK",
                                          callback,
                                          callback);
    }

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (success)
        {
            webView.Show(false,
                         UniWebViewTransitionEdge.None,
                         0.4f,
                         null);
        }
        else
        {
            // A failed load runs the caller's OnClose first, then Close.
            if (OnClose != null)
            {
                OnClose();
            }

            Close();
        }
    }

    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // All insets are zero for every orientation.
        return new UniWebViewEdgeInsets(0, 0, 0, 0);
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        if (message.scheme == "soularms")
        {
            // Only messages on the registered scheme are handled. The first nine characters of the
            // raw message are dropped, and the rest is passed on as base64.
            CallFromJS(message.rawMessage.Substring(9));
        }
    }

    void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
    }

    /// <summary>
    /// Expects data shaped like {"event":"se","params":{"se_type":"back"}}. A missing key or a
    /// different event returns without a sound, and an unknown se_type value is ignored.
    /// </summary>
    public static void PlaySE(Dictionary<string, object> data)
    {
        if (!data.ContainsKey("event"))
        {
            return;
        }
        string evt = CollectionUtils.GetString(data, "event");
       
        if (evt != "se")
        {
            return;
        }
        
        if (!data.ContainsKey("params"))
        {
            return;
        }
        var param = (Dictionary<string, object>)data["params"];

        if(!param.ContainsKey("se_type"))
        {
            return;
        }

        switch (CollectionUtils.GetString(param, "se_type"))
        {
            case "select":
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                    1, 1);
                break;

            case "back":
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                    1, 2);
                break;

            case "error":
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                    1, 4);
                break;

            default:
                break;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        closeWithState(pauseStatus);
    }

    void closeWithState(bool status)
    {
        // Only a pause (true) while a view exists closes it; resuming does nothing.
        if(status && uniWebView != null)
        {
            UiManager.instance.SetBlocker(false);
            if (OnClose != null)
            {
                OnClose();
            }

            Close();
        }
    }
}
