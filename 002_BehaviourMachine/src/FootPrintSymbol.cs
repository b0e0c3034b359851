/*
 * Uses the same footstep detection as FootPrint, but takes the ground level from the direct
 * parent's y plus _GroundOffsetY and uses both distances unscaled. The foot arms once it is at
 * least _FootPrintReadyYDiff above ground. It fires OnExcute on the frame it crosses down to or
 * below ground, then waits to be raised again.
 */
using UnityEngine;

// 足踏み用フットプリント
public class FootPrintSymbol : MonoBehaviour {

	// Public Members
	public float _GroundOffsetY;		// 接地位置の見積もり調整用
	public float _FootPrintReadyYDiff;	// フットプリント準備完了となる高さ(+で上)
    public bool _Deb;

	// Private Members
    float _FootYDiffCur;
	float _FootYDiffLast;
	bool _FootPrintReady;

    // ---------------------------------------------------- //

    // Use this for initialization
    void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // 地表からの距離（多分何らかの地形上に立つはず）を算出
        float YOnGround = transform.parent.position.y + _GroundOffsetY;
        _FootYDiffCur = transform.position.y - YOnGround;

        // フットプリントが踏んだ
        if (_FootPrintReady){
            // _FootYDiffLast holds the previous frame's height, so the foot fires only when it
            // moves from above ground to at or below it.
            if (_FootYDiffCur <= 0 && _FootYDiffLast > 0){
                OnExcute();
                _FootPrintReady = false;
            }
        // 踏む前
        } else {
            if (transform.position.y >= YOnGround + _FootPrintReadyYDiff)
                _FootPrintReady = true;
        }

        _FootYDiffLast = _FootYDiffCur;
    }

    protected virtual void OnExcute(){}

    // デバッグ用
    void OnDrawGizmos(){
        if (_Deb == false) return;

        Gizmos.DrawLine(transform.position + Vector3.left / 4, transform.position + Vector3.right / 4);
        Gizmos.color = Color.yellow;
        // Uses the parent, as Update does, so the gizmo shows the same ground line the detection
        // uses.
        Vector3 _YOnGround = transform.parent.position + Vector3.up * _GroundOffsetY;
        _YOnGround.x = transform.position.x;
        Gizmos.DrawLine(_YOnGround + Vector3.left / 4, _YOnGround + Vector3.right / 4);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(_YOnGround + Vector3.up * _FootPrintReadyYDiff + Vector3.left / 4, _YOnGround + Vector3.up * _FootPrintReadyYDiff + Vector3.right / 4);
    }

}
