/*
 * Each late update, once the camera and the local player's position are ready, tests whether this
 * object lies strictly inside the camera's world rectangle widened by the margins. It raises the
 * in or out event only when that result changes.
 */
using UnityEngine;

public class CheckInCamera : LateManagedExecInEdit 
{
    /// <summary>
    /// Stays null until the first completed test, so the first test raises whichever event applies.
    /// </summary>
    public bool? _IsInCamera;
    public event System.Action _OnInCameraEvents, _OnOutCameraEvents;
    public float _MargineSide = 0.5f; 
    public float _MargineTop = 0f;
    public float _MargineBottom = 2f;

    protected override void  LateUpdateRun()
    {
        // カメラ設定済？
        if (!CameraController.instance) { return; }
        if (!CameraController.instance._IsCameraSet) { return; }

        // 自分の座標設定済？
        if (!PlayerCharacter.LocalPlayer) { return; }
        if (!PlayerCharacter.LocalPlayer.seed._PositionSet) { return; }

        // カメラの枠に入っているかを取得
        float cameraLeft = CameraController.gWorldCornerLeft - _MargineSide;
        float cameraRight = CameraController.gWorldCornerRight + _MargineSide;
        float cameraBottom = CameraController.gWorldCornerBottom - _MargineBottom;
        float cameraTop = CameraController.gWorldCornerTop + _MargineTop;
        Vector3 position = transform.position;
        if (cameraLeft < position.x && position.x < cameraRight && 
            cameraBottom < position.y && position.y < cameraTop)
        {
            if(_OnInCameraEvents != null)
            {
                if (!_IsInCamera.HasValue || !_IsInCamera.Value)
	                {
		                _OnInCameraEvents();
	                }
            }
            // The state is recorded even when there are no subscribers, so a handler added later
            // is not told the current state.
            _IsInCamera = true;
        }
        else
        {
            if(_OnOutCameraEvents != null)
            {
                if (!_IsInCamera.HasValue || _IsInCamera.Value)
	                {
		                _OnOutCameraEvents();
	                }
            }
            _IsInCamera = false;
        }
    }
}
