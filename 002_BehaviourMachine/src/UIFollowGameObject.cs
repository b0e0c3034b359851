/*
 * Each frame moves this object to follow a target plus an offset. Targets that are UI widgets are
 * followed directly, with the offset scaled by the UI root's y scale. Other targets are followed
 * through FukidashiButton.WorldToUI, with local z reset to 0.
 */
using UnityEngine;

public class UIFollowGameObject : MonoBehaviour {
    public GameObject _Follow;
    public Vector3 _Diff;
    public bool isUI;

    public void SetFollowObject(GameObject obj)
    {
        SetFollowObject(obj,Vector3.zero);
    }

    public void SetFollowObject(GameObject obj,Vector3 diff)
    {
        _Follow = obj;
        _Diff = diff;
        // obj must not be null, and this widget check decides which follow mode Update uses.
        if (_Follow.GetComponent<UIWidget>() != null)
        {
            isUI = true;
        }
        else
        {
            isUI = false;
        }
    }

    public void Update()
    {

        if (_Follow != null && _Follow)
        {
            if (isUI)
            {
                transform.position = _Follow.transform.position + _Diff * UIRootScale.scale.y;
            }
            else
            {

                transform.position = FukidashiButton.WorldToUI(_Follow.transform.position + _Diff);
                transform.SetLocalPositionZ(0);
            }
        }
       
    }

}
