// Stand-in for NGUI (outside code): text inputs, progress bars and sliders, popup lists and text lists keep their values and run their change callbacks; only the members the project calls.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A text field: value (cut to characterLimit), shown on its label; onChange runs on each change, onSubmit on Submit. There is no keyboard: set value, then Submit.</summary>
public class UIInput : MonoBehaviour
{
    public static UIInput current;
    static UIInput selection;

    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";
    bool mInitDone;

    public string defaultText
    {
        get { Init(); return mDefaultText; }
        set
        {
            Init();
            mDefaultText = value ?? "";
            UpdateLabel();
        }
    }

    public string value
    {
        get { Init(); return mValue; }
        set
        {
            Init();
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (mValue == v) return;
            mValue = v;
            UpdateLabel();
            UIInput before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value) selection = this;
            else if (selection == this) selection = null;
            UpdateLabel();
        }
    }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (label != null) mDefaultText = label.text;
    }

    void Start() { Init(); }

    void OnSelect(bool selected) { if (enabled) isSelected = selected; }

    /// <summary>Shows the value on the label, or the default text when the value is empty and the field is not selected.</summary>
    public void UpdateLabel()
    {
        Init();
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) && !isSelected ? mDefaultText : mValue;
    }

    /// <summary>What the return key does: runs onSubmit with current set to this input.</summary>
    public void Submit()
    {
        UIInput before = current;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = before; }
    }
}

/// <summary>A 0..1 value (in numberOfSteps steps when set) shown by the foreground widget; onChange runs on each change.</summary>
public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    public UIWidget foregroundWidget;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnDragFinished onDragFinished;

    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (before == this.value) return;
            ForceUpdate();
            EventDelegate.Execute(onChange);
        }
    }

    /// <summary>Shows the value on the foreground: a sprite's fill, or another widget's draw region.</summary>
    public void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        float v = value;
        UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
        if (sprite != null) sprite.fillAmount = v;
        else foregroundWidget.drawRegion = new Vector4(0f, 0f, v, 1f);
    }
}

/// <summary>A progress bar a drag can change: the value follows the finger across the foreground's width.</summary>
public class UISlider : UIProgressBar
{
    void OnDrag(Vector2 delta)
    {
        if (!enabled || foregroundWidget == null) return;
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        float adjust = root != null ? root.pixelSizeAdjustment : 1f;
        value = mValue + delta.x * adjust / Mathf.Max(1, foregroundWidget.width);
    }

    void OnPress(bool pressed)
    {
        if (!pressed && enabled && onDragFinished != null) onDragFinished();
    }
}

/// <summary>A choice among items; setting value runs onChange.</summary>
public class UIPopupList : UIWidgetContainer
{
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            EventDelegate.Execute(onChange);
        }
    }

    GameObject mChild;

    /// <summary>A click opens the list: one label a item under the popup; a click on one chooses it and closes the list.</summary>
    void OnClick()
    {
        if (!enabled) return;
        if (mChild != null) { Destroy(mChild); mChild = null; return; }
        mChild = new GameObject("Drop-down List");
        mChild.transform.SetParent(transform, false);
        foreach (string item in items)
        {
            GameObject row = new GameObject(item);
            row.transform.SetParent(mChild.transform, false);
            row.AddComponent<UILabel>().text = item;
            row.AddComponent<BoxCollider>();
            string chosen = item;
            EventDelegate.Add(row.AddComponent<UIButton>().onClick, () => { value = chosen; Destroy(mChild); mChild = null; });
        }
    }
}

/// <summary>Keeps the last paragraphs added and shows them, one a line, on its label.</summary>
public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;

    readonly List<string> mParagraphs = new List<string>();

    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        while (mParagraphs.Count > paragraphHistory && paragraphHistory > 0) mParagraphs.RemoveAt(0);
        if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
    }
}
