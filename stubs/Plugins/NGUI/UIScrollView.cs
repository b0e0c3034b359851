// Stand-in for NGUI (outside code): scroll views move their content against the panel's clip area (drag, move, drag amount, restrict, spring), wrap contents recycle their children; only the members the project calls.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    /// <summary>The world-space movement of the last drag step; the project's slip script keeps applying and decaying it.</summary>
    public Vector3 _Move;

    UIPanel mPanel;
    bool mPressed;
    bool mDragging;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
            {
                mPanel = GetComponent<UIPanel>();
                if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
                if (mPanel.clipping == UIPanel.Clipping.None) mPanel.clipping = UIPanel.Clipping.SoftClip;
            }
            return mPanel;
        }
    }

    public bool isDragging { get { return mPressed && mDragging; } }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    /// <summary>Bounds of the active widgets under the scroll view, in its own space.</summary>
    public Bounds bounds
    {
        get
        {
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            Transform self = transform;
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>(false))
            {
                if (!w.enabled) continue;
                foreach (Vector3 wc in w.worldCorners)
                {
                    Vector3 p = self.InverseTransformPoint(wc);
                    if (!any) { min = max = p; any = true; }
                    else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
                }
            }
            var b = new Bounds(min, Vector3.zero);
            if (any) b.SetMinMax(min, max);
            return b;
        }
    }

    /// <summary>True when the content is larger than the clip area along an axis it may move on.</summary>
    public bool shouldMove
    {
        get
        {
            Bounds b = bounds;
            Vector4 clip = panel.finalClipRegion;
            Vector2 soft = panel.clipSoftness;
            bool h = canMoveHorizontally && b.size.x > clip.z - soft.x * 2f + 0.001f;
            bool v = canMoveVertically && b.size.y > clip.w - soft.y * 2f + 0.001f;
            return h || v;
        }
    }

    /// <summary>Moves the content by a local offset; the clip area moves the other way so it stays put on screen.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
    }

    /// <summary>Moves the content by a world-space offset.</summary>
    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    /// <summary>Scrolls so the view sits at x (0 left .. 1 right) and y (0 top .. 1 bottom) of the content.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = panel.finalClipRegion;
        Vector2 soft = panel.clipSoftness;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = b.min.x + hx - soft.x, right = b.max.x - hx + soft.x;
        float bottom = b.min.y + hy - soft.y, top = b.max.y - hy + soft.y;
        float cx = Mathf.Lerp(left, right, x);
        float cy = Mathf.Lerp(top, bottom, y);
        // The view's centre moves opposite to the content.
        Vector3 move = new Vector3(canMoveHorizontally ? clip.x - cx : 0f, canMoveVertically ? clip.y - cy : 0f, 0f);
        if (move != Vector3.zero) MoveRelative(move);
    }

    /// <summary>Scrolls back to the content's start as its pivot says (top-left by default).</summary>
    public void ResetPosition()
    {
        Vector2 pv = UIWidget.PivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
    }

    /// <summary>Bounds are measured afresh each time, so there is nothing cached to bring up to date.</summary>
    public void UpdatePosition() { }

    public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

    /// <summary>Pulls the content back inside the clip area (at once, or with a spring); true when it had to move.</summary>
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Bounds b = bounds;
        Vector3 offset = ConstrainOffset(b);
        if (!horizontal || !canMoveHorizontally) offset.x = 0f;
        if (!vertical || !canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        if (offset.sqrMagnitude <= 0.1f) return false;
        if (!instant && dragEffect == DragEffect.MomentumAndSpring)
        {
            SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
        }
        else
        {
            MoveRelative(offset);
            _Move = Vector3.zero;
        }
        return true;
    }

    Vector3 ConstrainOffset(Bounds b)
    {
        Vector4 clip = panel.finalClipRegion;
        Vector2 soft = panel.clipSoftness;
        float areaMinX = clip.x - clip.z * 0.5f + soft.x, areaMaxX = clip.x + clip.z * 0.5f - soft.x;
        float areaMinY = clip.y - clip.w * 0.5f + soft.y, areaMaxY = clip.y + clip.w * 0.5f - soft.y;
        return new Vector3(
            AxisOffset(b.min.x, b.max.x, areaMinX, areaMaxX),
            AxisOffset(b.min.y, b.max.y, areaMinY, areaMaxY), 0f);
    }

    /// <summary>How far content [min,max] must move to cover the area when it is larger, or to lie inside it when it is smaller.</summary>
    static float AxisOffset(float min, float max, float areaMin, float areaMax)
    {
        if (max - min > areaMax - areaMin)
        {
            if (min > areaMin) return areaMin - min;
            if (max < areaMax) return areaMax - max;
            return 0f;
        }
        if (min < areaMin) return areaMin - min;
        if (max > areaMax) return areaMax - max;
        return 0f;
    }

    /// <summary>A press on an item (through UIDragScrollView): stops any spring; the release pulls the content back into bounds.</summary>
    internal void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        if (pressed)
        {
            if (disableDragIfFits && !shouldMove) return;
            mPressed = true;
            mDragging = false;
            _Move = Vector3.zero;
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null) sp.enabled = false;
        }
        else if (mPressed)
        {
            mPressed = false;
            mDragging = false;
            if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
        }
    }

    /// <summary>A drag of delta screen pixels; the content follows along the axes it may move on.</summary>
    internal void Drag(Vector2 delta)
    {
        if (!mPressed || !enabled || !gameObject.activeInHierarchy) return;
        mDragging = true;
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        float adjust = root != null ? root.pixelSizeAdjustment : 1f;
        Vector3 offset = new Vector3(delta.x * adjust, delta.y * adjust, 0f);
        if (movement == Movement.Horizontal) offset.y = 0f;
        else if (movement == Movement.Vertical) offset.x = 0f;
        else if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
        if (offset == Vector3.zero) return;
        Vector3 before = transform.position;
        MoveRelative(offset);
        _Move = transform.position - before;
        if (restrictWithinPanel && dragEffect == DragEffect.None) RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
    }
}

/// <summary>Forwards the presses and drags an item gets to its scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    UIScrollView view
    {
        get
        {
            if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            return scrollView;
        }
    }

    void OnPress(bool pressed)
    {
        if (enabled && view != null) view.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && view != null) view.Drag(delta);
    }
}

/// <summary>Springs a panel's content to a target local position over time.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIScrollView mDrag;
    UIPanel mPanel;

    void Update()
    {
        float dt = Time.unscaledDeltaTime;
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * dt));
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        Vector3 offset = after - before;
        if (mDrag == null) mDrag = GetComponent<UIScrollView>();
        if (mDrag != null)
        {
            mDrag.MoveRelative(offset);
        }
        else
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            transform.localPosition = after;
            if (mPanel != null)
            {
                Vector2 co = mPanel.clipOffset;
                co.x -= offset.x;
                co.y -= offset.y;
                mPanel.clipOffset = co;
            }
        }
        if (done)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

/// <summary>Keeps a few children laid out one item apart and moves the ones that leave the view to the other end, asking onInitializeItem to fill them for their new index.</summary>
public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex;
    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    UIPanel mPanel;
    UIScrollView mScroll;
    bool mHorizontal;
    readonly List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        if (mPanel != null) mPanel.onClipMove += WrapContent;
    }

    protected virtual void OnDestroy()
    {
        if (mPanel != null) mPanel.onClipMove -= WrapContent;
    }

    bool CacheScrollView()
    {
        if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (mPanel == null) return false;
        if (mScroll == null) mScroll = mPanel.GetComponent<UIScrollView>();
        if (mScroll == null) return false;
        mHorizontal = mScroll.movement == UIScrollView.Movement.Horizontal;
        return true;
    }

    /// <summary>Orders the children along the scroll axis, lays them out one item apart and fills each for its row.</summary>
    public virtual void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject.activeInHierarchy) mChildren.Add(t);
        }
        if (mHorizontal) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            float z = t.localPosition.z;
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, z) : new Vector3(0f, -i * itemSize, z);
            UpdateItem(t, i);
        }
    }

    /// <summary>Moves children that fell more than half the run away from the view's centre to the other end, within minIndex..maxIndex when those differ.</summary>
    public virtual void WrapContent()
    {
        if (!CacheScrollView() || mChildren.Count == 0) return;
        mChildren.RemoveAll(t => t == null);
        int count = mChildren.Count;
        float extents = itemSize * count * 0.5f;
        Vector4 clip = mPanel.finalClipRegion;
        Vector3 centre = transform.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(clip.x, clip.y, 0f)));
        for (int i = 0; i < count; i++)
        {
            Transform t = mChildren[i];
            bool moved = false;
            for (int step = 0; step < count + 1; step++)
            {
                Vector3 pos = t.localPosition;
                float distance = mHorizontal ? pos.x - centre.x : pos.y - centre.y;
                float shift;
                if (distance < -extents) shift = extents * 2f;
                else if (distance > extents) shift = -extents * 2f;
                else break;
                if (mHorizontal) pos.x += shift; else pos.y += shift;
                int realIndex = RealIndex(pos);
                if (minIndex != maxIndex && (realIndex < minIndex || realIndex > maxIndex)) break;
                t.localPosition = pos;
                moved = true;
            }
            if (moved) UpdateItem(t, i);
        }
    }

    /// <summary>The item's index along the axis: x to the right, y upwards (so rows below the first count down from 0).</summary>
    int RealIndex(Vector3 pos)
    {
        return mHorizontal ? Mathf.RoundToInt(pos.x / itemSize) : Mathf.RoundToInt(pos.y / itemSize);
    }

    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem != null) onInitializeItem(item.gameObject, index, RealIndex(item.localPosition));
    }
}
