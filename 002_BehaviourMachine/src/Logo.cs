/*
 * Fades the UITexture in, holds it, fades it out and then loads _NextSceneName, all driven by one
 * timer in UpdateRun. When skipping is allowed, a touch that ends jumps straight to the load
 * state.
 */
using UnityEngine;

public class Logo : ExecInEditNoLateUpdate
{
    public string _NextSceneName;

    private enum Seq
    {
        fade_in = 0,
        stay,
        fade_out,
        load_next_scene,
    }

    private float _CurTime;
    private Seq _Seq;
    public UITexture _UITexture;

    public float _FadeInTime = 1.5f;
    public float _StayTime = 1.5f;
    public float _FadeOutTime = 1.5f;
    public bool _SkipEnable = true;

    protected override void AwakeBoth()
    {
        _UITexture = GetComponent<UITexture>();
    }

    protected override void UpdateRun()
    {
        if( _SkipEnable && Input.touchCount > 0 )
        {
            if( Input.GetTouch(0).phase == TouchPhase.Ended )
            {
                _Seq = Seq.load_next_scene;
            }
        }

        float alpha = 0.0f;

        switch(_Seq){
        case Seq.fade_in:
            // For example, _CurTime 0.75 with a 1.5 second fade gives alpha 0.5.
            alpha = _CurTime / _FadeInTime;

            if(_CurTime > _FadeInTime){
                // Subtracting the phase length rather than zeroing carries the overshoot into the
                // next phase, so 1.6 seconds enters the stay phase at 0.1.
                _CurTime -= _FadeInTime;
                _Seq++;
            }
            break;

        case Seq.stay:
            alpha = 1.0f;

            if(_CurTime > _StayTime){
                _CurTime -= _StayTime;
                _Seq++;
            }
            break;

        case Seq.fade_out:
            alpha = 1.0f - _CurTime / _FadeOutTime;

            if(_CurTime > _FadeOutTime){
                _CurTime -= _FadeOutTime;
                _Seq++;
            }
            break;

        // Alpha stays 0 here, so the logo is hidden, and the load is requested again on each frame
        // until the scene changes.
        case Seq.load_next_scene:
            Application.LoadLevel( _NextSceneName );
            break;
        }

        Color color = _UITexture.color;
        color.a = alpha;
        _UITexture.color = color;

        // Time advances after drawing, so the first frame is drawn with alpha 0.
        _CurTime += Time.deltaTime;
    }
}
