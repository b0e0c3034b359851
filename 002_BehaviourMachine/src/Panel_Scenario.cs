/*
 * Central scenario UI panel, reached as a singleton, that owns the dialogue balloon, the monologue
 * balloon, title, skip button, screen fade and cinemascope bars. Awake hides the balloons, title
 * and skip button, and Start and AdjustCinemaScope move the bar anchors to match the current
 * camera size. StartMessage and StartMonolog pass text to their LabelTalkMessage and raise
 * useMessage or useMonolog, which the Hide methods clear. Each frame Update chooses the balloon
 * tail sprite from the horizontal gap between the balloon and its follow target. The fade methods
 * tween _fade's colour and run one pending callback when the tween finishes.
 */
#define _DEBUGLOGFATAL //  OFFにするとアプリでのログ出力が消えます

using UnityEngine;
using System;

public class Panel_Scenario : SingletonMonoBehaviour<Panel_Scenario>
{
    public LabelTalkMessage _fukidashi;
    public LabelTalkMessage _monolog;

    public GameObject _titleRoot;
    public GameObject _skipRoot;
    public UILabel _title;

    public UITexture _fade;
    public int cdiv = 1;
    public int cmul = 1;

    private Action finishFadeAction = null;

    public GameObject _fukidasi_toge_up;
    public UISprite _fukidasi_toge_up_l;
    public UISprite _fukidasi_toge_up_r;
    public UISprite _fukidasi_toge_up_s;
    public bool _fukidasi_top = false;

    public GameObject _fukidasi_toge_down;
    public UISprite _fukidasi_toge_down_l;
    public UISprite _fukidasi_toge_down_r;
    public UISprite _fukidasi_toge_down_s;

    public UISprite _cinemascope_top;
    public UISprite _cinemascope_btm;

    /// <summary>
    /// Reference anchor values for the two bars, scaled by Zoomratio in Start and
    /// AdjustCinemaScope.
    /// </summary>
    public int TOPbtm_def;
    public int BTMtop_def;
    public int TOPbtm_add;
    public int BTMtop_add;
    /// <summary>
    /// Camera size divided by a fixed constant, recomputed on each adjustment.
    /// </summary>
    public float Zoomratio;

    public UnityEngine.Camera ui_camera;
    /// <summary>
    /// True after StartMessage or StartMonolog and false after the matching Hide; Start clears
    /// both.
    /// </summary>
    public bool useMessage;
    public bool useMonolog;

    private void Start()
    {
        // 2Dシネマスコープを今の画面サイズの比率に合わせて出現させる

		// CameraControllerから情報を引っ張ってくる。アスペクト比のカメラサイズと設定サイズの比から作るようにする。
		Zoomratio = SingletonExecInEditNoLateUpdate<CameraController>.instance._CameraSize / 5.001009f;

        // こっちのスクリプトで強制的にサイズを変更します
        if (_cinemascope_top != null && _cinemascope_btm != null)
        {
            // 基本的にはカメラの表示サイズの変わり具合に応じて、シネマスコープも調整するようにします
            // 割合も見て変えてるのでカメラの拡大や縮小にあわせて、端の部分の位置がちゃんと移動するはずです
            _cinemascope_top.bottomAnchor.absolute = (int)((TOPbtm_def - _cinemascope_top.topAnchor.absolute) * Zoomratio ) + Mathf.Abs( _cinemascope_top.topAnchor.absolute );
             // The bottom bar mirrors the line above: BTMtop_def -100, a bottom anchor of 20 and
             // Zoomratio 1.2 give a top anchor of (int)(-120 × 1.2) - 20 = -164.
             _cinemascope_btm.topAnchor.absolute = (int)( (BTMtop_def - _cinemascope_btm.bottomAnchor.absolute)  * Zoomratio ) -  Mathf.Abs( _cinemascope_btm.bottomAnchor.absolute );
        }

		// フキダシ不具合対応
		useMessage   = false;
		useMonolog   = false;
    }

    protected override void Awake()
    {
        // With isFast, the balloons are hidden directly instead of through
        // LabelTalkMessage.SetVisible's grace period and fade.
        HideMessage(true);
        HideMonolog(true);
        SetTitle(string.Empty);
        HideTitle();
        HideSkip(true);
    }

    private void Update()
    {
        if (this._fade != null)
        {
            this._fade.transform.SetPositionZ(0);
        }

        // Tail sprites are updated only while the dialogue balloon follows a target; only
        // _fukidashi is checked here.
        if (_fukidashi._follow != null)
        {
            // ずれを比較してる
            float gap = FukidashiButton.WorldToUI(_fukidashi._follow.transform.position, null).x - _fukidashi.transform.position.x;

            // ずれが少なかったら垂直
            // +にずれていたら右
            // -にずれていたら左
            if (Mathf.Abs(gap) < 0.3f)
            {
                // A gap under 0.3 means straight tails. A positive gap (target to the right of the
                // balloon, as after the balloon is clamped away from a screen edge) shows the _l
                // sprites, and a negative one shows the _r sprites.
                this._fukidasi_toge_up_s.gameObject.SetActive(true);
                this._fukidasi_toge_up_r.gameObject.SetActive(false);
                this._fukidasi_toge_up_l.gameObject.SetActive(false);
                this._fukidasi_toge_down_s.gameObject.SetActive(true);
                this._fukidasi_toge_down_r.gameObject.SetActive(false);
                this._fukidasi_toge_down_l.gameObject.SetActive(false);
            }
            else if (gap > 0)
            {
                this._fukidasi_toge_up_s.gameObject.SetActive(false);
                this._fukidasi_toge_up_r.gameObject.SetActive(false);
                this._fukidasi_toge_up_l.gameObject.SetActive(true);
                this._fukidasi_toge_down_s.gameObject.SetActive(false);
                this._fukidasi_toge_down_r.gameObject.SetActive(false);
                this._fukidasi_toge_down_l.gameObject.SetActive(true);
            }
            else
            {
                this._fukidasi_toge_up_s.gameObject.SetActive(false);
                this._fukidasi_toge_up_r.gameObject.SetActive(true);
                this._fukidasi_toge_up_l.gameObject.SetActive(false);
                this._fukidasi_toge_down_s.gameObject.SetActive(false);
                this._fukidasi_toge_down_r.gameObject.SetActive(true);
                this._fukidasi_toge_down_l.gameObject.SetActive(false);
            }

            // _fukidasi_top, set from StartMessage's toge_up, chooses the upper or lower tail
            // group.
            if (this._fukidasi_top == false)
            {
                this._fukidasi_toge_down.SetActive(true);
                this._fukidasi_toge_up.SetActive(false);
            }
            else
            {
                this._fukidasi_toge_down.SetActive(false);
                this._fukidasi_toge_up.SetActive(true);
            }
        }
    }
    

    // シネマスコープ調整用の関数

    public void AdjustCinemaScope()
    {
		// Same anchor formula as Start, for use after the camera size changes: Zoomratio 1.2,
		// TOPbtm_def 100 and a top anchor of -20 give the top bar a bottom anchor of (int)(120 ×
		// 1.2) + 20 = 164.
		Zoomratio = SingletonExecInEditNoLateUpdate<CameraController>.instance._CameraSize / 5.001009f;

        if (_cinemascope_top != null && _cinemascope_btm != null)
        {
			// 基本的にはカメラの表示サイズの変わり具合に応じて、シネマスコープも調整するようにします
			// 割合も見て変えてるのでカメラの拡大や縮小にあわせて、端の部分の位置がちゃんと移動するはずです
			_cinemascope_top.bottomAnchor.absolute = (int)((TOPbtm_def - _cinemascope_top.topAnchor.absolute) * Zoomratio ) + Mathf.Abs( _cinemascope_top.topAnchor.absolute );
			_cinemascope_btm.topAnchor.absolute = (int)( (BTMtop_def - _cinemascope_btm.bottomAnchor.absolute)  * Zoomratio ) -  Mathf.Abs( _cinemascope_btm.bottomAnchor.absolute );
        }
    }

    public void StartMessage(string message, string name = "", GameObject follow = null, bool toge_up = false, LabelTalkMessage.OnReadFinishCallBack callback = null)
    {
        if (_fukidashi != null)
        {
            _fukidashi.SetName(name);
            // Types at 0.05 s per character, and the text is reset before SetVisible runs.
            // SetVisible compares follow with the old _follow to decide whether the back object
            // shows.
            _fukidashi.StartMessage(message, 0.05f, callback);
            _fukidasi_top = toge_up;
            _fukidashi.SetVisible(true, follow);
        }

		// フェードアウトしないとこっちのフラグ立ってないという不具合
		useMessage = true;
    }

    public string GetMessageDefaultColor()
    {
        return _fukidashi.defaultColor;
    }

    public void HideMessage(bool isFast = false)
    {
        if (_fukidashi != null)
        {
            // Clearing _follow stops the tail updates in Update.
            _fukidashi._follow = null;
            if (isFast)
            {
                _fukidashi.gameObject.SetVisible(false);
            }
            else
            {
                _fukidashi.SetVisible(false);
            }
        }

        useMessage = false;
    }

    public void MessageFadeOut(float fade_time = 0, Action finish_callback = null)
    {
        // A non-positive time becomes -1, which SetMessageFadeOut ignores, so the fade reuses the
        // last stored duration. If none was ever stored it is 0, and only the callback runs, at
        // once.
        if (fade_time <= 0) fade_time = -1;
        _fukidashi.SetMessageFadeOut(fade_time, finish_callback);
        _fukidashi.StartMessageFadeOut();
    }

    public void SetMessageFadeOutStatus(float fade_time, Action finish_callback = null)
    {
        // Stores the duration and callback without starting the fade, for a later MessageFadeOut.
        _fukidashi.SetMessageFadeOut(fade_time, finish_callback);
    }

    public void StartMonolog(string message, string name = "", GameObject follow = null, LabelTalkMessage.OnReadFinishCallBack callback = null)
    {
        if (_monolog != null)
        {
            // The follow target is also passed to SetVisible, because SetVisible(true) without a
            // follow would clear it to null.
            _monolog._follow = follow;
            _monolog.StartMessage(message, 0.05f, callback);
            _monolog.SetVisible(true, follow);
        }

		// フェードアウトしないとこっちのフラグ立ってないという不具合
		useMonolog = true;
    }

    /// <summary>ふきだしの位置調整用　message/トーク枠の位置</summary>
    public void SetMessageAddPosition( Vector3 position )
    {
        if (_fukidashi != null)
        {
            _fukidashi._followAddPoint = position;
        }
    }

    public string GetMonologDefaultColor()
    {
        return _monolog.defaultColor;
    }

    public void HideMonolog(bool isFast = false)
    {
        if (_monolog != null)
        {
            _monolog._follow = null;
            if (isFast)
            {
                _monolog.gameObject.SetVisible(false);
            }
            else
            {
                _monolog.SetVisible(false);
            }
        }

        useMonolog = false;
    }

    public void MonologFadeOut(float fade_time = -1, Action finish_callback = null)
    {
        if (fade_time <= 0) fade_time = -1;
        _monolog.SetMessageFadeOut(fade_time, finish_callback);
        _monolog.StartMessageFadeOut();
    }

    public void SetMonologFadeOutStatus(float fade_time = -1, Action finish_callback = null)
    {
        // With the default -1, only the callback is replaced.
        _monolog.SetMessageFadeOut(fade_time, finish_callback);
    }

    public void SetTitle(string title)
    {
        if (_title != null)
        {
            _title.text = title;
            // The title root is shown only when a title label exists. Awake's SetTitle with an
            // empty string is followed by HideTitle, so the root ends hidden.
            if (this._titleRoot != null)
            {
                this._titleRoot.SetActive(true);
            }
        }
    }

    public void HideTitle()
    {
        if (this._titleRoot != null)
        {
            this._titleRoot.SetActive(false);
        }
    }

    public void HideSkip(bool gone)
    {
        if (_skipRoot != null)
        {
            // The argument means hidden, so it is inverted for SetActive.
            _skipRoot.SetActive(!gone);
        }
    }

    // -- フェード --------------------------------------------------------------

    public void SetFadeColor(Color color)
    {
        if (_fade != null)
        {
            _fade.color = color;
        }
    }
    public void SetFadeColor(float time, Color color, Action finish = null)
    {
        if (_fade != null)
        {
            // The TweenColor is added on first use, and OnFinishFade is registered with its
            // onFinished only then, so later calls reuse the same component.
            TweenColor fadeTween = _fade.GetComponent<TweenColor>();
            if (fadeTween == null)
            {
                fadeTween = _fade.gameObject.AddComponent<TweenColor>();
                EventDelegate.Add(fadeTween.onFinished, OnFinishFade);
            }

            // Runs any callback left from an interrupted fade before the new one is stored, so
            // each callback fires once.
            OnFinishFade();
            finishFadeAction = finish;

            fadeTween.enabled = true;
            // Starts from the current colour, so a fade interrupted midway continues to the new
            // target without a jump.
            fadeTween.from = _fade.color;
            fadeTween.to = color;
            fadeTween.duration = time;
            fadeTween.ResetToBeginning();
            fadeTween.PlayForward();
        }
    }

    /// <summary>
    /// Public so the tween's onFinished can call it; runs and clears the stored callback.
    /// </summary>
    public void OnFinishFade()
    {
        if (finishFadeAction != null)
        {
            finishFadeAction();
            finishFadeAction = null;
        }
    }
}

/// <summary>
/// Serializable pair of an object and its ScenarioEffect, so it can be stored as a field and edited
/// in the Inspector.
/// </summary>
[Serializable]
public class Scenario_EffectObject
{
    public GameObject obj;
    public ScenarioEffect sef;
}
