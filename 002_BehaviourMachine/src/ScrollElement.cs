/*
 * Shows or hides one list element depending on whether its widget bounds overlap the owning
 * ScrollController's visible band.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollElement : MonoBehaviour
{
    Vector2 _V2WidgetSize;
    public ScrollController _ScrollController;
    public List<UIWidget> _UIWidgetList = new List<UIWidget>();

    void Awake()
    {
        // The element's size is the largest width and the largest height among its child widgets,
        // taken separately, then scaled. For example, widgets of 200x50 and 120x80 give 200x80
        // before scaling.
        _UIWidgetList.AddRange(GetComponentsInChildren<UIWidget>());

        for (int i = 0; i < _UIWidgetList.Count; i++)
        {
            if (_V2WidgetSize.x < _UIWidgetList[i].width)
                _V2WidgetSize.x = _UIWidgetList[i].width;

            if (_V2WidgetSize.y < _UIWidgetList[i].height)
                _V2WidgetSize.y = _UIWidgetList[i].height;
        }
        _V2WidgetSize.x *= UIRootScale.scale.x;
        _V2WidgetSize.y *= UIRootScale.scale.y;
    }

    void OnDestroy()
    {
        // Keeps destroyed elements out of the controller's per-frame list; this requires
        // _ScrollController to be set.
        _ScrollController._ScrollElemntList.Remove(this);
    }

    public void ManagedUpdate()
    {
        if (_ScrollController._UIScrollView.movement == UIScrollView.Movement.Horizontal)
        {
            // The element is active only while its span overlaps the open interval (min, max).
            // With min -2, max 2 and width 2, x 2.5 puts the left edge at 1.5, so it stays on; x
            // 3.5 puts the left edge at 2.5, so it turns off.
            if (_ScrollController.min < transform.position.x + _V2WidgetSize.x / 2)
            {
                if (transform.position.x - _V2WidgetSize.x / 2 < _ScrollController.max)
                {
                    if (!gameObject.activeSelf)
                        gameObject.SetActive(true);
                    return;
                }
            }
            
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }

        if (_ScrollController._UIScrollView.movement == UIScrollView.Movement.Vertical)
        {
            if (_ScrollController.min < transform.position.y + _V2WidgetSize.y / 2)
            {
                if (transform.position.y - _V2WidgetSize.y / 2 < _ScrollController.max)
                {

                    if (!gameObject.activeSelf)
                        gameObject.SetActive(true);
                    return;
                }
            }
            
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }
    }
}
