/*
 * Arrow object lent out by PointerArrowManager. ResetTransform clears its local offset and scale
 * after reparenting and restores the rotation saved by SaveDefaultRotation. ReturnToManager puts
 * it back under the manager, parks it at height 100, clears its ZFix base and deactivates it.
 */
using UnityEngine;

public class PointerArrow : LordaVik
{
    public ZFix _ZFix;

    PointerArrowManager _PointerArrowManager;

    Quaternion _defaultRot;

    void Awake()
    {
        _PointerArrowManager = PointerArrowManager.instance;
    }

    public void SaveDefaultRotation()
    {
        _defaultRot = transform.localRotation;
    }


    public void ReturnToManager()
    {
        transform.parent = PointerArrowManager.instance.transform;
        transform.position = new Vector3(0f, 100f, 0f);
        _ZFix._TraBase = null;
        gameObject.SetActive(false);
    }

    public void ResetTransform()
    {
        transform.localPosition = Vector3.zero;
        // _defaultRot holds what SaveDefaultRotation last stored, and the manager calls that from
        // its AwakeRun.
        transform.localRotation = _defaultRot;
        transform.localScale = Vector3.one;
    }
}
