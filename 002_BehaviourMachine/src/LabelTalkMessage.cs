/*
 * Shows a speech balloon that types out a message one character at a time and can track a world
 * object on screen. StartMessage puts an NGUI colour tag in front of the text and resets the
 * counters. Update then advances _messageCount every _messageTime seconds, stepping over whole
 * [..] tags through NextMessagePoint, and fires _finishCallback once the full text is shown.
 * SetVisible drives alpha tweens, and hiding waits out a short grace period that Update counts
 * down. A click jumps almost to the end, and MessageSkip records how recently that happened so the
 * end callback can be delayed.
 */
#define _DEBUGLOGFATAL // OFFにするとアプリでのログ出力が消えます

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LabelTalkMessage : MonoBehaviour
{
    public UIRoot uiroot;
    protected UnityEngine.Camera uicamera = null;

    public GameObject _back;
    public UISprite _backSprite;
    public UILabel _nameLabel;
    public UILabel _label;
    public GameObject _next;

    /// <summary>
    /// Holds the text with its colour tag prefix once StartMessage has run; a value set in the
    /// Inspector is started in Start.
    /// </summary>
    public string _message;
    /// <summary>
    /// Seconds between character steps; StartMessage replaces it only when given a positive time.
    /// </summary>
    public float _messageTime;

    public GameObject _follow;
    public ScenarioCharacter targetCharacter;

    public Vector3 _followAddPoint = new Vector3(0, 4.0f);

    public float _messageTimeCount;
    /// <summary>
    /// Number of leading characters of _message currently shown; it only grows until it equals
    /// _message.Length.
    /// </summary>
    public int _messageCount;

    public delegate void OnReadFinishCallBack();
    public OnReadFinishCallBack _finishCallback;
    public bool autoHeightSize = false;

    /// <summary>
    /// visible_time is a countdown: SetVisible(false) sets it to 0.05 s and Update hides the
    /// balloon only once it drops below zero. A SetVisible(true) inside that window resets visible
    /// and disableAnimate, which cancels the hide.
    /// </summary>
    private bool visible = false;
    private float visible_time;
    private bool disableAnimate;
    public int _lineMax = 18;

    public string defaultColor = "663200";
    /// <summary>
    /// Delay in unscaled seconds before the end callback fires when a recent click finished the
    /// message.
    /// </summary>
    public float _skipCourseTime = 0.2f;


    /// <summary>
    /// Duration used by MessageFadeOut; at zero the fade loop never runs and only the callback
    /// fires.
    /// </summary>
    private float fadeTime = 0.0f;
    private Action fadeOutFinishCallBack;
    private MessageSkip messageskip;

    public float _CameraSizeRatio;

    public bool FadeOutStatusSetting
    {
        get
        {
            return fadeTime != 0.0f;
        }
    }
    public bool isReadComplete { get { return _messageCount == _message.Length; } }

    private void Start()
    {
        if (string.IsNullOrEmpty(_message) == false)
        {
            StartMessage(_message, _messageTime);
        }
        // Created after StartMessage but before the first Update. courseTime starts equal to the
        // 0.1 s window, so isSkiped is false until a click resets it.
        messageskip = new MessageSkip(0.1f);
    }

    private void AdjustmentLabelTalkSize()
    {
        _CameraSizeRatio = 0;
    }

    public void SetVisible(bool value, GameObject setFollow = null)
    {
        if (value)
        {
            if (_backSprite != null && _nameLabel != null && _label != null)
            {
                if (!visible)
                {
                    // Cancels any running tween on this object so two tweens never write alpha
                    // together. setUseEstimatedTime makes the 0.1 s tweens run on real time rather
                    // than the scaled game clock.
                    LeanTween.cancel(gameObject);
                    LeanTween.value(gameObject, (float val, object obj) =>
                    {
                        _backSprite.alpha = val;
                        _nameLabel.alpha = val;
                        _label.alpha = val;

                    }, 0f, 1f, 0.1f).setUseEstimatedTime(true);
                }
                else
                {
                    // Already shown: fade out from the current alpha, then back in. The tween runs
                    // val from 1 - fromAlpha to 1 and writes 1 - val, so a label at alpha 0.6 gets
                    // val 0.4→1 and alpha 0.6→0.
                    float fromAlpha = _label.alpha;
                    LeanTween.cancel(gameObject);
                    LeanTween.value(gameObject, (float val, object obj) =>
                    {
                        _backSprite.alpha = 1f - val;
                        _nameLabel.alpha = 1f - val;
                        _label.alpha = 1f - val;
                    }, 1f - fromAlpha, 1f, 0.1f).setUseEstimatedTime(true).setOnComplete(() =>
                    {
                        LeanTween.value(gameObject, (float val, object obj) =>
                        {
                            _backSprite.alpha = val;
                            _nameLabel.alpha = val;
                            _label.alpha = val;
                        }, 0f, 1f, 0.1f).setUseEstimatedTime(true);
                    });
                }
            }

            visible = true;
            disableAnimate = false;
            gameObject.SetVisible(true);
            // The back object is shown only when the same follow target is passed again. The
            // comparison must run before _follow is overwritten below.
            if (_follow == setFollow)
            {
                _back.SetVisible(true);
            }
            else
            {
                _back.SetVisible(false);
            }
            _follow = setFollow;
            visible_time = 0f;
        }
        else
        {
            _follow = null;
            visible = false;
            visible_time = 0.05f;
        }
    }

    private void Update()
    {
        if (visible == false)
        {
            // Counts the grace period down; disableAnimate makes the fade-out start only once per
            // hide.
            visible_time -= UnityEngine.Time.deltaTime;
            if (visible_time < 0f && disableAnimate == false)
            {
                disableAnimate = true;
                float fromAlpha = _label.alpha;

                if (_backSprite != null && _nameLabel != null && _label != null)
                {
                    // Fades from the current alpha to zero, then deactivates both objects when the
                    // tween completes.
                    LeanTween.cancel(gameObject);
                    LeanTween.value(gameObject, (float val, object obj) =>
                    {
                        _backSprite.alpha = 1f - val;
                        _nameLabel.alpha = 1f - val;
                        _label.alpha = 1f - val;

                    }, 1f - fromAlpha, 1f, 0.1f).setUseEstimatedTime(true).setOnComplete(() =>
                    {
                        gameObject.SetVisible(false);
                        _back.SetVisible(false);
                    });
                }
                else
                {
                    gameObject.SetVisible(false);
                    _back.SetVisible(false);
                }
                visible_time = 0f;
            }

            return;
        }

        // Clock for MessageSkip. A click sets it to 0, so isSkiped stays true for the next 0.1 s
        // and no second jump can happen in that window.
        messageskip.courseTime += UnityEngine.Time.unscaledDeltaTime;

        if (_label != null && string.IsNullOrEmpty(_message) == false)
        {
            if (_messageCount < _message.Length)
            {
                // A click jumps to two characters short of the end, e.g. length 20 at count 5
                // becomes 18; the next timed step shows the rest.
                if (!messageskip.isSkiped && UnityEngine.Input.GetMouseButtonDown(0) && _messageCount < _message.Length - 2)
                {
                    _messageCount = _message.Length - 2;
                    messageskip.courseTime = 0;
                }

                _messageTimeCount += UnityEngine.Time.unscaledDeltaTime;
                if (_messageTimeCount > _messageTime)
                {
                    // Steps one character, or past a whole bracketed tag in a single step.
                    _messageCount = NextMessagePoint(_messageCount, _message);
                    _messageTimeCount = 0.0f;
                }

                _label.text = _message.Substring(0, _messageCount);

                // Once the count reaches the length, the outer check fails on later frames, so the
                // end handling runs once per message.
                if (_messageCount == _message.Length)
                {
                    if (messageskip.isSkiped)
                    {
                        //スキップされている場合はスキップ反応速度だけ待つ
                        StartCoroutine(DelayMessageReadEnd());
                    }
                    else
                    {
                        //スキップされていないなら即時表示
                        MessageReadEnd();
                    }
                }
            }
        }

        if (_follow != null)
        {
            // Half the background width, used to keep the whole balloon on screen. With a screen
            // limit of 640 and a half-width of 200, x is clamped to ±440.
            float SpMulBaseNum = _backSprite.width / 2f;
            float SpMulBase = _backSprite != null ? SpMulBaseNum : 0;
            // Screen width in UI units, scaled to the root's maximum height: a 1920×1080 screen
            // with maximumHeight 720 gives 1280, so the limit checked below is ±640.
            int Width = (int)(Screen.width * ((float)uiroot.maximumHeight / Screen.height));



            if (uicamera == null)
            {
                uicamera = UiManager.instance._UiCamera;
            }

            var addPosition = Vector3.zero;

            if (targetCharacter != null)
            {
                addPosition = new Vector3(0, targetCharacter.height, 0);
            }
            // Projects the follow target plus the fixed offset and the character's height into UI
            // space, then lifts the balloon by half the label height.
            transform.position = FukidashiButton.WorldToUI(_follow.transform.position + _followAddPoint + addPosition, uicamera);


            transform.AddLocalPositionY(_label.height / 2);

            // 吹き出しをオーバーフローさせた場合は画面内に修まるようにする
            // AbsはX軸の位置の絶対値を返す  絶対値 - X軸の吹き出し幅がX軸の最大幅を上回ったら自分の位置で動くようにする
            if ((int)(Mathf.Abs(transform.localPosition.x) + SpMulBase) >Width / 2 )
            {
                // Localのローカル値を呼び出し　その結果がマイナスならって話
                if ( transform.localPosition.x < 0 )
                {
                    // 論理式成立したのでLocalPositionXを引数値もってきてマイナス設定するということ
                    transform.SetLocalPositionX((( Width / 2 ) - SpMulBase) * -1);
                }
                else
                {
                    // プラスのままならそのままでという意味
                    transform.SetLocalPositionX(( Width / 2 ) - SpMulBase);
                }
            }

            // While following, the background always sits at the balloon's own origin.
            _back.transform.localPosition = Vector3.zero;
        }
        else
        {
            // Without a follow target, both objects are placed at the world origin.
            transform.position = Vector3.zero;
            _back.transform.position = Vector3.zero;
        }
    }

    /// <summary>
    /// Waits _skipCourseTime seconds of unscaled time, then runs MessageReadEnd.
    /// </summary>
    private IEnumerator DelayMessageReadEnd()
    {
        var waitTime = 0f;
        while (waitTime < _skipCourseTime)
        {
            waitTime += Time.unscaledDeltaTime;
            yield return null;
        }

        MessageReadEnd();
    }

    /// <summary>
    /// Shows the next indicator and calls _finishCallback once; clearing it stops a later call from
    /// firing it again.
    /// </summary>
    private void MessageReadEnd()
    {
        if (_next != null)
        {
            _next.SetActive(true);
        }
        if (_finishCallback != null)
        {
            _finishCallback();
            _finishCallback = null;
        }
    }


    public void SetMessageFadeOut(float fade_time, Action finish_callback = null)
    {
        // Only a positive duration replaces fadeTime, so the -1 passed by Panel_Scenario keeps the
        // previous duration. The callback is always replaced, even by null.
        if (fade_time > 0)
            this.fadeTime = fade_time;
        this.fadeOutFinishCallBack = finish_callback;
    }

    public void StartMessageFadeOut()
    {
        StartCoroutine(MessageFadeOut());
    }

    private IEnumerator MessageFadeOut()
    {
        float time = 0;
        while (time < fadeTime)
        {
            time += UnityEngine.Time.unscaledDeltaTime;
            // Alpha falls linearly with elapsed real time, e.g. fadeTime 0.5 at time 0.25 gives
            // alpha 0.5. Only the label fades, not the background or the name.
            float alphaRate = time / fadeTime;
            if (alphaRate == 0f) alphaRate = 1f;
            this._label.alpha = 1f - alphaRate;
            yield return null;
        }
        if (fadeOutFinishCallBack != null)
        {
            fadeOutFinishCallBack();
            fadeOutFinishCallBack = null;
        }
    }

    /// <summary>
    /// Returns the count after one step: nowCount + 1, or just past the closing ']' when the rest
    /// starts with '['. For "[tag]Hi" from 0, ']' is at index 4 of the rest, so it returns 5 and
    /// the whole tag appears at once. A '[' with no ']' advances one character.
    /// </summary>
    public static int NextMessagePoint(int nowCount, string value)
    {
        var count = value.Length - nowCount;
        var next = value.Substring(nowCount, count);
        nowCount++;
        if (next.StartsWith("["))
        {
            var buffer = next.IndexOf(']');
            if (buffer != -1)
            {
                return nowCount + buffer;
            }
        }
        return nowCount;
    }

    public string SetNewLine(string value, int max)
    {
        string newText = string.Empty;
        // Splits on '\n' and rejoins with '\n', so the text is unchanged but its line count is
        // known for the height adjustment.
        List<string> ary = new List<string>(value.Split(new char[] { '\n' }));
        if (ary.Count > 0)
        {
            for (int i = 0; i < ary.Count; i++)
            {
                if (i > 0)
                    newText += "\n";

                newText += ary[i];
            }
        }

        if (autoHeightSize)
        {
            //ラベルの高さを1行単位に調整
            _label.overflowMethod = UILabel.Overflow.ClampContent;
            // One font line per text line, e.g. fontSize 24 with 3 lines gives a height of 72.
            _label.height = _label.fontSize * ary.Count;
        }

        // This prefix is why NextMessagePoint skips bracketed tags; otherwise the raw tag would
        // type out character by character.
        return "[" + defaultColor + "]" + newText;
    }

    public void SetName(string name)
    {
        if (_nameLabel != null)
        {
            _nameLabel.text = name;
        }
    }

    /// <summary>
    /// Resets the typing state but does not show the balloon; callers use SetVisible(true) for
    /// that. A time of zero or less keeps the current _messageTime.
    /// </summary>
    public void StartMessage(string message, float time = -1, OnReadFinishCallBack finishCallback = null)
    {
        _message = SetNewLine(message, _lineMax);
        if (time > 0)
        {
            _messageTime = time;
        }
        _messageTimeCount = 0.0f;
        _messageCount = 0;
        _label.alpha = 1f;
        if (_label)
        {
            _label.text = "";
        }
        if (_next != null)
        {
            _next.SetActive(false);
        }
        _finishCallback = finishCallback;
    }

    /// <summary>
    /// isSkiped is true while courseTime is below the window given to the constructor. Update adds
    /// unscaled time to courseTime, and a click resets it to 0.
    /// </summary>
    private struct MessageSkip
    {
        private float _waitTime;
        private float _time;

        public MessageSkip(float time)
        {
            _time = time;
            _waitTime = time;
        }
        public bool isSkiped { get { return _time < _waitTime; } }
        public float courseTime
        {
            get { return _time; }
            set { _time = value; }
        }
    }
}
