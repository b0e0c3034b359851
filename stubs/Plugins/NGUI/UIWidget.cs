// Stand-in for NGUI (outside code): rects and widgets keep their values (colour, alpha, depth, size, pivot, anchors); nothing is drawn. Only the members the project calls.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    /// <summary>One edge's anchor: a target, a point along the target's span (0..1) and a pixel offset.</summary>
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    bool mAnchorsStarted;

    public abstract float alpha { get; set; }

    public bool isAnchored
    {
        get
        {
            return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null;
        }
    }

    /// <summary>The four corners of this rect in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public abstract Vector3[] worldCorners { get; }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.Set(t, 0f, left);
        rightAnchor.Set(t, 1f, right);
        bottomAnchor.Set(t, 0f, bottom);
        topAnchor.Set(t, 1f, top);
        ResetAnchors();
    }

    public void ResetAnchors()
    {
        mAnchorsStarted = false;
    }

    public void UpdateAnchors()
    {
        if (isAnchored) OnAnchor();
        mAnchorsStarted = true;
    }

    protected virtual void OnAnchor() { }

    protected virtual void OnEnable()
    {
        if (updateAnchors == AnchorUpdate.OnEnable) mAnchorsStarted = false;
    }

    protected virtual void Start()
    {
        if (updateAnchors == AnchorUpdate.OnStart || updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors();
    }

    protected virtual void Update()
    {
        if (updateAnchors == AnchorUpdate.OnUpdate || !mAnchorsStarted) UpdateAnchors();
    }

    /// <summary>World-space corners of what an anchor points at: a rect's corners, a camera's view, or the target's position.</summary>
    internal static Vector3[] TargetCorners(Transform target)
    {
        UIRect rect = target.GetComponent<UIRect>();
        if (rect != null) return rect.worldCorners;
        Camera cam = target.GetComponent<Camera>();
        if (cam != null) return NGUITools.GetWorldCorners(cam);
        Vector3 p = target.position;
        return new Vector3[] { p, p, p, p };
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;

    public bool autoResizeBoxCollider;
    public Vector4 drawRegion = new Vector4(0f, 0f, 1f, 1f);

    bool mIsVisible = true;
    UIPanel mPanel;

    public Color color
    {
        get { return mColor; }
        set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
    }

    public int depth
    {
        get { return mDepth; }
        // Only stores the value; in NGUI, setting a new depth also re-sorts the widget in its
        // panel's draw order, which never happens here.
        set { mDepth = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        // Only stores the pivot, so the rect moves around the unchanged localPosition; NGUI
        // instead shifts the transform so the widget's corners stay where they were.
        set { mPivot = value; }
    }

    public virtual int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public virtual int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    /// <summary>Where the pivot sits inside the rect, from (0,0) at bottom-left to (1,1) at top-right.</summary>
    public Vector2 pivotOffset { get { return PivotOffset(mPivot); } }

    public UIPanel panel
    {
        get
        {
            if (mPanel == null || !transform.IsChildOf(mPanel.transform)) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            return mPanel;
        }
    }

    /// <summary>Shown: enabled, active, not fully transparent, and inside its panel's clip area when the panel clips.</summary>
    public bool isVisible
    {
        get
        {
            if (!mIsVisible || !enabled || !gameObject.activeInHierarchy || finalAlpha <= 0.001f) return false;
            UIPanel p = panel;
            return p == null || p.IsVisible(this);
        }
    }

    public float finalAlpha
    {
        get
        {
            UIPanel p = panel;
            return p != null ? mColor.a * p.alpha : mColor.a;
        }
    }

    /// <summary>The drawn area in local space: left, bottom, right, top, cut by drawRegion.</summary>
    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector4(
                drawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, drawRegion.x),
                drawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, drawRegion.y),
                drawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, drawRegion.z),
                drawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, drawRegion.w));
        }
    }

    /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public override Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = localCorners;
            Transform t = transform;
            for (int i = 0; i < 4; i++) c[i] = t.TransformPoint(c[i]);
            return c;
        }
    }

    public void SetDimensions(int w, int h)
    {
        w = Mathf.Max(w, 2);
        h = Mathf.Max(h, 2);
        if (mWidth == w && mHeight == h) return;
        mWidth = w;
        mHeight = h;
        if (autoResizeBoxCollider) NGUITools.UpdateWidgetCollider(gameObject);
        MarkAsChanged();
    }

    /// <summary>Sets whether the widget counts as visible; returns true when that changed.</summary>
    public bool UpdateVisibility(bool visibleByAlpha, bool visibleByPanel)
    {
        bool v = visibleByAlpha && visibleByPanel;
        if (mIsVisible == v) return false;
        mIsVisible = v;
        return true;
    }

    /// <summary>
    /// Empty in this stub, so nothing is rebuilt or redrawn after a colour, alpha or size change;
    /// in NGUI it flags the widget so its panel refreshes the geometry.
    /// </summary>
    public virtual void MarkAsChanged() { }

    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }

    protected override void OnAnchor()
    {
        Transform parent = transform.parent;
        float left = mWidth * -pivotOffset.x, bottom = mHeight * -pivotOffset.y;
        Vector3 lp = transform.localPosition;
        float x0 = lp.x + left, y0 = lp.y + bottom, x1 = x0 + mWidth, y1 = y0 + mHeight;

        if (leftAnchor.target != null) x0 = AnchorEdge(parent, leftAnchor, true);
        if (rightAnchor.target != null) x1 = AnchorEdge(parent, rightAnchor, true);
        if (bottomAnchor.target != null) y0 = AnchorEdge(parent, bottomAnchor, false);
        if (topAnchor.target != null) y1 = AnchorEdge(parent, topAnchor, false);

        int w = Mathf.FloorToInt(x1 - x0 + 0.5f);
        int h = Mathf.FloorToInt(y1 - y0 + 0.5f);
        Vector2 po = pivotOffset;
        transform.localPosition = new Vector3(Mathf.Lerp(x0, x1, po.x), Mathf.Lerp(y0, y1, po.y), lp.z);
        SetDimensions(w, h);
    }

    static float AnchorEdge(Transform parent, AnchorPoint anchor, bool horizontal)
    {
        Vector3[] c = TargetCorners(anchor.target);
        for (int i = 0; i < 4; i++) if (parent != null) c[i] = parent.InverseTransformPoint(c[i]);
        float from = horizontal ? c[0].x : c[0].y;
        float to = horizontal ? c[2].x : c[2].y;
        return Mathf.Lerp(from, to, anchor.relative) + anchor.absolute;
    }

    internal static Vector2 PivotOffset(Pivot p)
    {
        float x = (p == Pivot.Left || p == Pivot.TopLeft || p == Pivot.BottomLeft) ? 0f
            : (p == Pivot.Right || p == Pivot.TopRight || p == Pivot.BottomRight) ? 1f : 0.5f;
        float y = (p == Pivot.Bottom || p == Pivot.BottomLeft || p == Pivot.BottomRight) ? 0f
            : (p == Pivot.Top || p == Pivot.TopLeft || p == Pivot.TopRight) ? 1f : 0.5f;
        return new Vector2(x, y);
    }
}
