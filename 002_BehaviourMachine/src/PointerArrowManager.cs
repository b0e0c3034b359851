/*
 * Singleton that owns one PointerArrow. It records the arrow's rest rotation on awake, attaches
 * the arrow to a player's transform on request, and takes it back when asked.
 */
using UnityEngine;

public class PointerArrowManager : SingletonExecInEdit<PointerArrowManager>
{
    [SerializeField]
    PointerArrow _PointerArrow;

    protected override void AwakeRun()
    {
        base.AwakeRun();

        _PointerArrow.SaveDefaultRotation();
    }

    public GameObject GetPointerArrow(Transform playerTranform)
    {
        // There is only one arrow, so a second call moves the same object to the new player.
        _PointerArrow.transform.parent = playerTranform;
        _PointerArrow._ZFix._TraBase = playerTranform;
        _PointerArrow.ResetTransform();

        return _PointerArrow.gameObject;
    }

    public void ReturnArrowObj()
    {
        _PointerArrow.ReturnToManager();
    }
}
