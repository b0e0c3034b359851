/*
 * Registers itself in the CameraController's list while enabled. Each update it stores its
 * vertical distance to the controller's _Bottom, plus _YOffset, in _Diff.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlwaysInBattleCamera : ExecInEditNoLateUpdate
{
    public float _Diff;
    public float _YOffset;

    protected override void OnEnableRun()
    {
        CameraController.instance._AlwaysInBattleCameraList.Add(this);
    }

    protected override void OnDisableRun()
    {
        CameraController.instance._AlwaysInBattleCameraList.Remove(this);
    }

    protected override void UpdateRun()
    {
        // For example, y=3, _Bottom=-2 and _YOffset=1 give |5|+1, so _Diff is 6.
        _Diff = transform.position.y - CameraController.instance._Bottom;
        _Diff = Mathf.Abs(_Diff) + _YOffset;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        Gizmos.DrawWireSphere(transform.position + Vector3.up * _YOffset, 0.5f);
    }
}
