/*
 * Each late update, sets the PreviewCamera's viewport rect to the UI widget's size plus offsets,
 * centred on this object's viewport position. It then copies the fixed view position and camera
 * size into that camera.
 */
using UnityEngine;

public class PreviewCameraRect : LateManagedExecInEdit
{
    public UIWidget _UIWidget;

    public int _ScreenW;

    //=out
    public int _ScreenH;
    public Vector2 _V2ScreenPosViewPort;
    public Vector2 _V2WidgetSizeViewPort;

    //==param
    public PreviewCamera _PreviewCamera;

    public float _Aspect;
    public int _WidthOffset;
    public int _HeightOffset;

    public Vector2 _V3ViewPos;

    public float _CameraSize = 2f;

    protected override void OnEnableRun()
    {
        base.OnEnableRun();

        if (!_UIWidget)
        {
            _UIWidget = GetComponent<UIWidget>();
        }
    }

    protected override void OnDisableRun()
    {
        base.OnDisableRun();
    }

    protected override void LateUpdateRun()
    {
        _ScreenW = Screen.width;
        _ScreenH = Screen.height;

        _Aspect = ((float)Screen.width / Screen.height);
        // Dividing by minimumHeight times aspect turns UI units into a viewport fraction. With
        // minimumHeight 720 and a 16:9 screen (1280), a widget 320 wide gives 0.25.
        _V2WidgetSizeViewPort = new Vector2((_UIWidget.width+ _WidthOffset) / ((UIRootScale.root.minimumHeight) * _Aspect), (float)(_UIWidget.height + _HeightOffset) / UIRootScale.root.minimumHeight);
        _V2ScreenPosViewPort = UICamera.currentCamera.WorldToViewportPoint(transform.position);
        // Subtracting half the size centres the rect on the projected point.
        Rect rect = new Rect((_V2ScreenPosViewPort.x - _V2WidgetSizeViewPort.x / 2f),
                             (_V2ScreenPosViewPort.y - _V2WidgetSizeViewPort.y / 2f),
                             (_V2WidgetSizeViewPort.x), (_V2WidgetSizeViewPort.y));
        _PreviewCamera.GetComponent<Camera>().rect = rect;

        _PreviewCamera._CameraSize = _CameraSize;
        _PreviewCamera._V3ViewPos = _V3ViewPos;
    }
}
