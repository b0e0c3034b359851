// Stand-in for NGUI (outside code): panels keep alpha, depth and clip region; the root keeps its heights. Nothing is drawn. Only the members the project calls.
using UnityEngine;

public class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] Clipping mClipping = Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    /// <summary>Raised when the clip offset moves (a scroll); wrap contents follow it.</summary>
    internal System.Action onClipMove;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public bool hasClipping { get { return mClipping == Clipping.SoftClip || mClipping == Clipping.TextureMask; } }

    /// <summary>Centre x, y and size z (width), w (height) of the clip area in the panel's space, before the offset.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            if (onClipMove != null) onClipMove();
        }
    }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    /// <summary>The clip area with the offset applied; an unclipped panel spans the screen as the root sees it.</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == Clipping.None)
            {
                Vector2 size = GetViewSize();
                return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
            }
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    /// <summary>Corners of the clip area in the panel's space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector4 r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
            return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>Size of what the panel shows: its clip area, or the screen in root units when it does not clip.</summary>
    public Vector2 GetViewSize()
    {
        if (mClipping != Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        float scale = root != null ? root.pixelSizeAdjustment : 1f;
        return new Vector2(Screen.width * scale, Screen.height * scale);
    }

    /// <summary>True when the widget is shown and, for a clipping panel, overlaps the clip area on screen.</summary>
    public bool IsVisible(UIWidget w)
    {
        if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) return false;
        if (!hasClipping) return true;
        Vector3[] a = worldCorners;
        Vector3[] b = w.worldCorners;
        float aMinX = Mathf.Min(a[0].x, a[2].x), aMaxX = Mathf.Max(a[0].x, a[2].x);
        float aMinY = Mathf.Min(a[0].y, a[2].y), aMaxY = Mathf.Max(a[0].y, a[2].y);
        float bMinX = Mathf.Min(b[0].x, b[2].x), bMaxX = Mathf.Max(b[0].x, b[2].x);
        float bMinY = Mathf.Min(b[0].y, b[2].y), bMaxY = Mathf.Max(b[0].y, b[2].y);
        return bMaxX >= aMinX && bMinX <= aMaxX && bMaxY >= aMinY && bMinY <= aMaxY;
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

    public Scaling scalingStyle = Scaling.Flexible;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>Virtual pixels the root lays out in, for the current screen height.</summary>
    public int activeHeight
    {
        get
        {
            if (scalingStyle == Scaling.Flexible)
                return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
            return manualHeight;
        }
    }

    public float pixelSizeAdjustment
    {
        get
        {
            int h = Screen.height;
            return h > 0 ? (float)activeHeight / h : 1f;
        }
    }

    void Start() { UpdateScale(); }
    void Update() { UpdateScale(); }

    /// <summary>Scales the root so that its active height spans two world units (an orthographic UI camera of size 1 sees it all).</summary>
    void UpdateScale()
    {
        int h = activeHeight;
        if (h <= 0) return;
        float s = 2f / h;
        Vector3 ls = transform.localScale;
        if (ls.x != s || ls.y != s || ls.z != s) transform.localScale = new Vector3(s, s, s);
    }
}
