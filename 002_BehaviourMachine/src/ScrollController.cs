/*
 * Builds a scrolling list of prefab copies under an NGUI grid and hides the copies that fall
 * outside the panel's clip band. StartRun works out the band's world-space min and max along the
 * scroll axis. Each LateUpdateRun then calls ManagedUpdate on every registered ScrollElement,
 * which compares its bounds with min and max to switch itself on or off. Creating an element
 * re-lays out the grid and starts a two-frame countdown. During the countdown the panel stays
 * transparent until the layout settles, and at the end the scroll position is reset. Elements are
 * read back by creation index through GetElement.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ScrollController : ExecInEdit
{
    public GameObject _ScrollElement;
    public UIPanel _UIPanel;
    /// <summary>
    /// Setting this true creates one element on the next LateUpdateRun, and the flag then clears
    /// itself, so it acts as a one-shot trigger.
    /// </summary>
    public bool _CreateDeb;

    /// <summary>
    /// Holds either the GameObject (from the non-generic create) or the added component (from the
    /// generic create), in creation order; GetElement and Clear branch on which form each entry
    /// has.
    /// </summary>
    List<object> _ElemntList = new List<object>();
    /// <summary>
    /// The create methods fill this list and each ScrollElement's OnDestroy empties it;
    /// LateUpdateRun walks it every frame.
    /// </summary>
    public List<ScrollElement> _ScrollElemntList = new List<ScrollElement>();
    UIGrid _UIGrid;
    public UIScrollView _UIScrollView;
    /// <summary>
    /// Counts the frames left before the panel is shown again; ResetPos sets it to 2.
    /// </summary>
    int _FrameCnt;
    float _Min;
    float _Max;
    Vector3 _Center;
    Vector2 _Size;
    public float min{ get{ return _Min; } }
    public float max{ get{ return _Max; } }
    public bool noResetPosition;
    public bool noUIPanelAlphaControll;

    public void ResetPosition()
    {
        _UIScrollView.ResetPosition();
    }
    protected override void UpdateEdit()
    {
        if (!_UIScrollView)
            _UIScrollView = transform.parent.GetComponent<UIScrollView>();
        if (!_UIPanel)
            _UIPanel = _UIScrollView.GetComponent<UIPanel>();
    }
    protected override void AwakeRun()
    {
        base.AwakeRun();
        if (!_UIScrollView)
            _UIScrollView = transform.parent.GetComponent<UIScrollView>();
        if (!_UIPanel)
            _UIPanel = _UIScrollView.GetComponent<UIPanel>();

        _UIScrollView.disableDragIfFits = true;
        _UIScrollView.dragEffect = UIScrollView.DragEffect.None;
    }

    protected override void StartRun()
    {
        // The band centre is the panel position plus the clip region's centre and the clip offset,
        // converted to world units using the x scale only. Example: panel at x 0, clip x 0, width
        // 400, offset 0 and scale 0.01 give size 4, so min is -2 and max is 2.
        _Center = _UIPanel.transform.position;
        _Center += new Vector3(_UIPanel.baseClipRegion.x, _UIPanel.baseClipRegion.y, 0) * transform.lossyScale.x;
        _Center += new Vector3(_UIPanel.clipOffset.x, _UIPanel.clipOffset.y, 0) * transform.lossyScale.x;
        _Size = new Vector2(_UIPanel.baseClipRegion.z, _UIPanel.baseClipRegion.w) * transform.lossyScale.x;

        // For any movement other than Horizontal or Vertical, min and max stay 0.
        if (_UIScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            _Max = _Center.x + _Size.x / 2;
            _Min = _Center.x - _Size.x / 2;
        }

        if (_UIScrollView.movement == UIScrollView.Movement.Vertical)
        {
            _Max = _Center.y + _Size.y / 2;
            _Min = _Center.y - _Size.y / 2;
        }
    }

    protected override void LateUpdateRun()
    {
        if (_CreateDeb)
        {
            CreateScrollElement();
            _CreateDeb = false;
        }

        // Runs the two-frame countdown from ResetPos. Both frames keep alpha at 0 so the grid's
        // repositioned layout is not shown mid-move. When the count reaches 0 the panel is shown
        // and the view is reset, unless the flags below opt out.
        if (_FrameCnt > 0)
        {
            if (!noUIPanelAlphaControll)
                _UIPanel.alpha = 0;
            _FrameCnt--;

            if (_FrameCnt == 0)
            {
                if (!noUIPanelAlphaControll)
                    _UIPanel.alpha = 1;
                if (!noResetPosition)
                    _UIScrollView.ResetPosition();
            }
        }

        // This also runs on inactive elements, which is how a hidden element gets switched back on
        // once it scrolls into the band.
        for (int i = 0; i < _ScrollElemntList.Count; i++)
        {
            _ScrollElemntList[i].ManagedUpdate();
        }
    }

    public void ResetPos()
    {
        _FrameCnt = 2;
    }

    protected override void OnEnableRun()
    {
        _UIScrollView.ResetPosition();
    }

    public GameObject CreateScrollElement()
    {
        if (!_UIGrid)
            _UIGrid = GetComponent<UIGrid>();

        GameObject Obj = Instantiate(this._ScrollElement) as GameObject;
        // Drops the "(Clone)" suffix that Unity's Instantiate adds, so the copy keeps the prefab's
        // name.
        Obj.name = Obj.name.Replace("(Clone)", string.Empty);
        Obj.transform.parent = transform;
        Obj.transform.localScale = Vector3.one;
        Obj.SetLayerRecursively(LayerMask.NameToLayer("TransparentFX"));

        // If the copy is active, AddComponent runs ScrollElement.Awake immediately, so the widget
        // size is measured before the controller reference is assigned.
        ScrollElement _ScrollElement = Obj.AddComponent<ScrollElement>();
        _ScrollElement._ScrollController = this;
        _ScrollElemntList.Add(_ScrollElement);
        // The GameObject itself is stored here, so GetElement<T> cannot read this entry back.
        _ElemntList.Add(Obj);

        _UIGrid.repositionNow = true;
        ResetPos();
        return Obj;
    }

    public T CreateScrollElement<T>()where T : MonoBehaviour
    {
        if (!_UIGrid)
            _UIGrid = GetComponent<UIGrid>();

        GameObject Obj = Instantiate(_ScrollElement) as GameObject;
        Obj.name = Obj.name.Replace("(Clone)", string.Empty);
        Obj.transform.parent = transform;
        Obj.transform.localScale = Vector3.one;
        Obj.SetLayerRecursively(LayerMask.NameToLayer("TransparentFX"));

        // In this overload _ElemntList keeps the T component rather than the GameObject.
        T element = Obj.AddComponent<T>();
        ScrollElement scrollElement = Obj.AddComponent<ScrollElement>();
        scrollElement._ScrollController = this;
        _ScrollElemntList.Add(scrollElement);
        _ElemntList.Add(element);

        _UIGrid.repositionNow = true;
        ResetPos();
        return element;
    }

    public void RemoveScrollElement<T>(T aT)where T : MonoBehaviour
    {
        // This only matches entries added by the generic create, and later indices shift down by
        // one. The destroyed element's OnDestroy updates _ScrollElemntList. _UIGrid is assigned in
        // the create methods, so one of them must have run first.
        _ElemntList.Remove(aT);
        DestroyImmediate(aT.gameObject);
        _UIGrid.repositionNow = true;
    }

    public T GetElement<T>(int aId)where T : MonoBehaviour
    {
        // Throws if aId is out of range or if the entry is a GameObject.
        return (T)_ElemntList[aId];
    }

    public GameObject GetElement(int aId)
    {
        // Entries stored as a GameObject are returned directly; the rest are MonoBehaviours.
        if (_ElemntList[aId] is GameObject)
            return (GameObject)_ElemntList[aId];
        return ((MonoBehaviour)_ElemntList[aId]).gameObject;
    }

    public void Clear()
    {
        // Each entry is destroyed through whichever form it was stored in; destroying an entry
        // also removes its ScrollElement from _ScrollElemntList.
        for (int i = 0; i < _ElemntList.Count; i++)
        {
            if (_ElemntList[i] is MonoBehaviour)
            {
                MonoBehaviour obj = (MonoBehaviour)_ElemntList[i];
                DestroyImmediate(obj.gameObject);
            }
            
            {
                if (_ElemntList[i] is GameObject)
                {
                    GameObject obj = (GameObject)_ElemntList[i];
                    DestroyImmediate(obj);
                }
            }
        }
        _ElemntList.Clear();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        if (_UIPanel == null)
            return;

        Vector4 BaseRegion = _UIPanel.baseClipRegion;
        Vector3 Start = _UIPanel.transform.position;
        Vector3 End = _UIPanel.transform.position;

        // The gizmo cubes mark min and max in yellow and the centre in red, using the values
        // computed in StartRun.
        if (_UIScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            Start.x = _Min;
            End.x = _Max;
        }

        if (_UIScrollView.movement == UIScrollView.Movement.Vertical)
        {
            Start.y = _Min;
            End.y = _Max;
        }

        Gizmos.DrawWireCube(Start, Vector3.one);
        Gizmos.DrawWireCube(End, Vector3.one);
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(_Center, Vector3.one);
    }

    public void SetScrollElement(GameObject scrollElement)
    {
        _ScrollElement = scrollElement;
    }
}
