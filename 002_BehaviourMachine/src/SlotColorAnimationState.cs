/*
 * Changes a single Spine slot's colour over time. StartAnimation records the current colour and
 * the target. Update blends linearly each frame and invokes the finish callback once. Setting a
 * colour or alpha directly cancels a running fade first.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

/// <summary>
/// チェインスロットっのカラー操作クラス
/// SlotColorControllerから利用する。 
/// </summary>
public class SlotColorAnimationState
{
    public Color _ColorFrom;		//アニメ開始時のカラー
    public Color _ColorTo;			//完了時のカラー
    public float _CurTime;			//現在のアニメ進行時間
    public float _Duration;		//ロール完了までの時間
    public Slot _Slot;				//操作対象のスロットデータ
    public System.Action _OnFinish;	//アニメーション完了時に呼び出されるコールバック
    
    public SlotColorAnimationState(Slot aSlot)
    {
        _Slot = aSlot;
        // Both ends start at the slot's current colour, so an Update before any animation changes
        // nothing.
        _ColorFrom = _ColorTo = GetSlotColor();
    }
    public Color GetSlotColor ()
    {
        return new Color (_Slot.R, _Slot.G, _Slot.B, _Slot.A);
    }
    public void  StartAnimation ( Color to, float duration, System.Action onFinished) 
    {
        _ColorFrom = GetSlotColor();
        _ColorTo = to;
        _CurTime = 0f;
        _Duration = duration;
        _OnFinish = onFinished;
    }
    public void  Cancel (){
        // Cancel leaves the colour where it is and still fires the callback. When no fade is
        // running, it does nothing.
        if( _CurTime < _Duration ) {
            _CurTime = _Duration = 0f;
            if(_OnFinish != null) { _OnFinish(); _OnFinish = null; }
        }
    }
    public void Update ()
    {
        if(_CurTime < _Duration) {
            _CurTime += Time.deltaTime;
            // Clamping lets the exact equality below hold, so the callback fires once. For
            // example, with a duration of 0.5, the colour is halfway at 0.25 seconds.
            if(_CurTime > _Duration ) { _CurTime = _Duration; }
            _Slot.SetColor(Color.Lerp(_ColorFrom, _ColorTo, _CurTime / _Duration));
            // A duration of zero never enters this block, so the colour stays and the callback
            // never fires.
            if(_CurTime==_Duration&& _OnFinish != null ) { _OnFinish(); _OnFinish = null; }
        }
    }
    public void  SetAlpha ( float aAlpha )
    {
        // Cancelling first keeps a running fade from overwriting the new value.
        Cancel();
        _Slot.A = aAlpha;
    }
    public void  SetColor(Color color){
        Cancel();
        _Slot.A = color.a;
        _Slot.R = color.r;
        _Slot.G = color.g;
        _Slot.B = color.b;
    }
}
