// Stand-in for NGUI (outside code): the event camera. There is no screen to touch, so Press/Click/Drag deliver a touch to an object as NGUI would (OnPress, OnDragStart, OnDrag, OnDragEnd, OnClick, OnSelect messages). Only the members the project calls, plus those entries.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>What NGUI tracks for one finger (or the mouse).</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public bool dragStarted;
    }

    /// <summary>A touch that moves further than this (pixels) is a drag, not a click.</summary>
    const float TouchClickThreshold = 40f;

    static readonly List<UICamera> list = new List<UICamera>();
    static readonly Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();
    static Camera mCurrentCamera;
    static GameObject mSelected;

    /// <summary>When off, a second finger is ignored while one is down.</summary>
    public bool allowMultiTouch = true;

    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -100;
    public static GameObject fallThrough;

    /// <summary>The camera of the UI that is handling events; outside an event, the first enabled UI camera, else the main camera.</summary>
    public static Camera currentCamera
    {
        get
        {
            if (mCurrentCamera != null) return mCurrentCamera;
            foreach (UICamera uc in list)
            {
                Camera c = uc != null ? uc.GetComponent<Camera>() : null;
                if (c != null && c.enabled) return c;
            }
            return Camera.main;
        }
        set { mCurrentCamera = value; }
    }

    static UICamera()
    {
        PlayerLoop.OnReset += () =>
        {
            list.Clear();
            touches.Clear();
            mCurrentCamera = null;
            mSelected = null;
            currentTouch = null;
            currentTouchID = -100;
            fallThrough = null;
        };
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    /// <summary>A press (true) or release (false) of finger <paramref name="touchId"/> on the object; null means nothing was hit, which goes to fallThrough.</summary>
    public static void Press(GameObject go, bool pressed, int touchId = 0)
    {
        MouseOrTouch touch = GetTouch(touchId);
        Vector2 at = pressed ? ScreenPoint(Hit(go) ?? fallThrough) : touch.pos;
        Press(go, pressed, at, touchId);
    }

    public static void Press(GameObject go, bool pressed, Vector2 screenPos, int touchId = 0)
    {
        if (pressed && !MultiTouchAllowed())
        {
            foreach (KeyValuePair<int, MouseOrTouch> other in touches)
                if (other.Key != touchId && other.Value.pressed != null) return;
        }
        MouseOrTouch touch = GetTouch(touchId);
        Begin(touch, touchId);
        try
        {
            touch.lastPos = touch.pos;
            touch.pos = screenPos;
            touch.delta = touch.pos - touch.lastPos;
            if (pressed)
            {
                GameObject target = Hit(go) ?? fallThrough;
                touch.current = target;
                touch.pressed = target;
                touch.dragged = target;
                touch.dragStarted = false;
                touch.totalDelta = Vector2.zero;
                if (mSelected != target)
                {
                    if (mSelected != null) Notify(mSelected, "OnSelect", false);
                    mSelected = target;
                    if (target != null) Notify(target, "OnSelect", true);
                }
                Notify(target, "OnPress", true);
            }
            else
            {
                GameObject target = touch.pressed;
                if (touch.dragStarted) Notify(touch.dragged, "OnDragEnd", null);
                Notify(target, "OnPress", false);
                // A release over the pressed object that did not travel past the threshold is a click.
                GameObject over = Hit(go) ?? fallThrough;
                if (target != null && over == target && touch.totalDelta.magnitude < TouchClickThreshold)
                    Notify(target, "OnClick", null);
                touch.pressed = null;
                touch.dragged = null;
                touch.dragStarted = false;
                touches.Remove(touchId);
            }
        }
        finally { End(); }
    }

    /// <summary>A tap on the object: press, then release on it (OnPress true, OnPress false, OnClick).</summary>
    public static void Click(GameObject go, int touchId = 0)
    {
        Press(go, true, touchId);
        Press(go, false, touchId);
    }

    /// <summary>Moves finger <paramref name="touchId"/> by delta pixels; the object it pressed gets OnDragStart once, then OnDrag(delta). Presses the object first when the finger is not down.</summary>
    public static void Drag(GameObject go, Vector2 delta, int touchId = 0)
    {
        MouseOrTouch touch = GetTouch(touchId);
        if (touch.pressed == null) Press(go, true, touchId);
        Begin(touch, touchId);
        try
        {
            touch.lastPos = touch.pos;
            touch.pos += delta;
            touch.delta = delta;
            touch.totalDelta += delta;
            if (!touch.dragStarted)
            {
                touch.dragStarted = true;
                Notify(touch.dragged, "OnDragStart", null);
            }
            Notify(touch.dragged, "OnDrag", delta);
        }
        finally { End(); }
    }

    /// <summary>Where finger <paramref name="touchId"/> is on the screen (the host feeds the engine's touches from it).</summary>
    public static Vector2 TouchPosition(int touchId = 0) => GetTouch(touchId).pos;

    /// <summary>What a touch on the object hits: nothing when it is inactive or its collider is switched off, as a raycast would find.</summary>
    static GameObject Hit(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return null;
        Collider col = go.GetComponent<Collider>();
        if (col != null && !col.enabled) return null;
        Collider2D col2 = go.GetComponent<Collider2D>();
        if (col2 != null && !col2.enabled) return null;
        return go;
    }

    static bool MultiTouchAllowed()
    {
        foreach (UICamera uc in list)
            if (uc != null && uc.enabled) return uc.allowMultiTouch;
        return true;
    }

    static MouseOrTouch GetTouch(int id)
    {
        MouseOrTouch t;
        if (!touches.TryGetValue(id, out t))
        {
            t = new MouseOrTouch();
            touches[id] = t;
        }
        return t;
    }

    static void Begin(MouseOrTouch touch, int id)
    {
        currentTouch = touch;
        currentTouchID = id;
    }

    static void End()
    {
        currentTouch = null;
        currentTouchID = -100;
    }

    static Vector2 ScreenPoint(GameObject go)
    {
        Camera cam = currentCamera;
        if (go != null && cam != null)
        {
            Vector3 p = cam.WorldToScreenPoint(go.transform.position);
            return new Vector2(p.x, p.y);
        }
        return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}
