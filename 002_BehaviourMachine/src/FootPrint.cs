/*
 * Detects footsteps by watching this transform's height against a ground level, which is the
 * grandparent's y plus an offset. The foot arms once it rises at least _FootPrintReadyYDiff above
 * that ground. It fires OnExcute on the frame it crosses from above ground to at or below it, then
 * disarms until it is raised again. Subclasses override OnExcute to react to each step.
 */
using UnityEngine;

// 足踏み用フットプリント
public class FootPrint : MonoBehaviour {

	// Public Members
	public float _GroundOffsetY;		// 接地位置の見積もり調整用
	public float _FootPrintReadyYDiff;	// フットプリント準備完了となる高さ(+で上)
    public bool _Deb;

	// Private Members
    float _FootYDiffCur;
	float _FootYDiffLast;
	bool _FootPrintReady;

    void Awake() {
        // Both distances are scaled once by the grandparent's local y scale, so they match the
        // character's size at Awake time; a later scale change is not picked up.
        _FootPrintReadyYDiff *= transform.parent.parent.localScale.y;
        _GroundOffsetY *= transform.parent.parent.localScale.y;
    }

    void Update(){
        // 地表からの距離（多分何らかの地形上に立つはず）を算出
        float YOnGround = transform.parent.parent.position.y + _GroundOffsetY;
        _FootYDiffCur = transform.position.y - YOnGround;

        // フットプリントが踏んだ
        if (_FootPrintReady){
            // Example with offset 0 and ready height 0.5: the foot must reach 0.5 above ground to
            // arm, then it fires on the frame it goes from 0.1 to -0.02.
            if (_FootYDiffCur <= 0 && _FootYDiffLast > 0){
                OnExcute();
                _FootPrintReady = false;
            }
        // 踏む前
        } else {
            if (transform.position.y >= YOnGround + _FootPrintReadyYDiff)
                _FootPrintReady = true;
        }
        // Stored on every frame, armed or not, so the crossing test always compares two
        // consecutive frames.
        _FootYDiffLast = _FootYDiffCur;
    }

    protected virtual void OnExcute(){}

    // デバッグ用
    void OnDrawGizmos(){
        if (_Deb == false) return;

        // The first line marks the foot, yellow marks the estimated ground and red marks the
        // arming height, each drawn as a short horizontal line at the foot's x.
        Gizmos.DrawLine(transform.position + Vector3.left / 4, transform.position + Vector3.right / 4);
        Gizmos.color = Color.yellow;
        Vector3 _YOnGround = transform.parent.parent.position + Vector3.up * _GroundOffsetY;
        _YOnGround.x = transform.position.x;
        Gizmos.DrawLine(_YOnGround + Vector3.left / 4, _YOnGround + Vector3.right / 4);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(_YOnGround + Vector3.up * _FootPrintReadyYDiff + Vector3.left / 4, _YOnGround + Vector3.up * _FootPrintReadyYDiff + Vector3.right / 4);
    }
}
