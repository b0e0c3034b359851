// Stand-in for NGUI (outside code): buttons (colour states, sprites per state, onClick lists), press scaling and toggles, driven by the OnPress/OnClick messages UICamera sends; only the members the project calls.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    /// <summary>
    /// The default hover and pressed tints here are white and a plain 75% grey, unlike NGUI's
    /// UIButtonColor, whose defaults are warm beige tints.
    /// </summary>
    public Color hover = Color.white;
    public Color pressed = new Color(0.75f, 0.75f, 0.75f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    protected State mState = State.Normal;
    protected Color mDefaultColor = Color.white;
    protected UIWidget mWidget;
    protected bool mInitDone;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    /// <summary>The colour of the Normal state; taken from the target's widget the first time the button needs it (screens are built in code, so not at Awake).</summary>
    public Color defaultColor
    {
        get
        {
            if (!mInitDone) OnInit();
            return mDefaultColor;
        }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            if (mState == State.Normal) UpdateColor(true);
        }
    }

    /// <summary>Whether a press changes the state.</summary>
    protected virtual bool pressable { get { return enabled; } }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    protected virtual void OnDisable()
    {
        if (mInitDone && mState != State.Disabled) SetState(State.Normal, true);
    }

    /// <summary>
    /// There is no OnHover handler in this stub, so the Hover state is reached only by setting
    /// state; NGUI's UIButtonColor changes to Hover when UICamera reports the pointer over it.
    /// </summary>
    protected virtual void OnPress(bool isPressed)
    {
        if (!pressable) return;
        SetState(isPressed ? State.Pressed : State.Normal, false);
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        if (mState == state && !instant) return;
        mState = state;
        UpdateColor(instant);
    }

    /// <summary>Brings the target widget to the colour of the current state, at once or over the duration.</summary>
    public void UpdateColor(bool instant)
    {
        if (!mInitDone) OnInit();
        if (tweenTarget == null) return;
        Color c;
        switch (mState)
        {
            case State.Hover: c = hover; break;
            case State.Pressed: c = pressed; break;
            case State.Disabled: c = disabledColor; break;
            default: c = mDefaultColor; break;
        }
        if (instant || duration <= 0f)
        {
            TweenColor tc = tweenTarget.GetComponent<TweenColor>();
            if (tc != null) { tc.from = c; tc.to = c; tc.enabled = false; }
            if (mWidget != null) mWidget.color = c;
        }
        else if (mWidget != null)
        {
            TweenColor.Begin(tweenTarget, duration, c);
        }
    }
}

public class UIButton : UIButtonColor
{
    /// <summary>The button whose onClick list is running.</summary>
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField] string mNormalSprite;
    [SerializeField] string mHoverSprite;
    [SerializeField] string mPressedSprite;
    [SerializeField] string mDisabledSprite;
    UISprite mSprite;

    /// <summary>Clickable: the script is on and its collider (if any) is on. Setting it switches the collider and shows the Disabled state.</summary>
    protected override bool pressable { get { return isEnabled; } }

    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            if (col != null && !col.enabled) return false;
            Collider2D col2 = GetComponent<Collider2D>();
            if (col2 != null && !col2.enabled) return false;
            return true;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            Collider2D col2 = GetComponent<Collider2D>();
            if (col != null) col.enabled = value;
            else if (col2 != null) col2.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public string normalSprite
    {
        get { if (!mInitDone) OnInit(); return mNormalSprite; }
        set
        {
            if (!mInitDone) OnInit();
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    public string hoverSprite
    {
        get { return mHoverSprite; }
        set { mHoverSprite = value; if (mState == State.Hover) SetSprite(value); }
    }

    public string pressedSprite
    {
        get { return mPressedSprite; }
        set { mPressedSprite = value; if (mState == State.Pressed) SetSprite(value); }
    }

    public string disabledSprite
    {
        get { return mDisabledSprite; }
        set { mDisabledSprite = value; if (mState == State.Disabled) SetSprite(value); }
    }

    protected override void OnInit()
    {
        base.OnInit();
        mSprite = tweenTarget != null ? tweenTarget.GetComponent<UISprite>() : null;
        if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
    }

    protected virtual void OnEnable()
    {
        if (mInitDone) SetState(isEnabled ? State.Normal : State.Disabled, true);
    }

    /// <summary>Runs the onClick list when the button is clickable, with current set to this button.</summary>
    protected virtual void OnClick()
    {
        // Any click runs the list in this stub; NGUI's UIButton ignores right- and middle-button
        // clicks.
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        switch (state)
        {
            case State.Normal: SetSprite(mNormalSprite); break;
            case State.Hover: SetSprite(string.IsNullOrEmpty(mHoverSprite) ? mNormalSprite : mHoverSprite); break;
            case State.Pressed: SetSprite(string.IsNullOrEmpty(mPressedSprite) ? mNormalSprite : mPressedSprite); break;
            case State.Disabled: SetSprite(string.IsNullOrEmpty(mDisabledSprite) ? mNormalSprite : mDisabledSprite); break;
        }
    }

    void SetSprite(string sp)
    {
        if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp) mSprite.spriteName = sp;
    }
}

/// <summary>Scales its target up while pressed, back when released, over the duration.</summary>
public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    Vector3 mScale;
    bool mStarted;

    void Start()
    {
        if (mStarted) return;
        mStarted = true;
        if (tweenTarget == null) tweenTarget = transform;
        mScale = tweenTarget.localScale;
    }

    void OnDisable()
    {
        if (mStarted && tweenTarget != null)
        {
            TweenScale tc = tweenTarget.GetComponent<TweenScale>();
            if (tc != null) { tc.value = mScale; tc.enabled = false; }
        }
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        if (!mStarted) Start();
        // On release the stub always returns to the base scale, and with no OnHover the hover
        // field is never used; NGUI's UIButtonScale goes back to the hover scale while the pointer
        // is still over the button.
        TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale).method = UITweener.Method.EaseInOut;
    }
}

/// <summary>A check box: a click flips its value, and each change runs onChange.</summary>
public class UIToggle : UIWidgetContainer
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] bool mIsActive;

    public bool value
    {
        get { return mIsActive; }
        // There are no toggle groups and no UIToggle.current in this stub, so turning one toggle
        // on leaves the others as they are, unlike NGUI.
        set
        {
            if (mIsActive == value) return;
            mIsActive = value;
            EventDelegate.Execute(onChange);
        }
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }
}
