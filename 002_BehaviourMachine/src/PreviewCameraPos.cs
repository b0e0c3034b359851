/*
 * Each update projects this object's position through the UI camera into viewport space and passes
 * it, with _CameraSize, to the PreviewCamera. It also sets that camera's viewport rect to the full
 * screen. OnEnable runs this at once so the first frame is already placed.
 */
using UnityEngine;

public class PreviewCameraPos : DefaultManagedExecInEdit
{
    public Vector3 _ViewPos;

    public PreviewCamera _PreviewCamera;
    public UIWidget _UIWidget;

    public float _CameraSize = 2f;

    protected override void OnEnableRun()
    {
        base.OnEnableRun();

        UpdateRun();
    }

    protected override void UpdateRun()
    {
        _ViewPos = UICamera.currentCamera.WorldToViewportPoint(transform.position);
        _PreviewCamera._V3ViewPos = _ViewPos;
        _PreviewCamera._CameraSize = _CameraSize;

        // A full-screen rect, unlike PreviewCameraRect, which sizes the rect to a widget.
        Rect rect = new Rect(0, 0, 1, 1);
        _PreviewCamera.GetComponent<Camera>().rect = rect;
    }

    protected override void OnDisableRun()
    {
        base.OnDisableRun();
    }

}
