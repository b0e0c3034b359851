/*
 * Shifts this scenery sideways by the main camera's offset from _CenterX times _Ratio: an offset
 * of 4 with _Ratio 0.5 moves it 2 units right of its start.
 */
using UnityEngine;

public class BattleSceneryScroll : MonoBehaviour
{
    private BattleCamera _BattleCamera;
    public float _Ratio;

    Vector3 _V3DefPos;

    void Start()
    {
        _BattleCamera = Camera.main.GetComponent<BattleCamera>();
        _V3DefPos = transform.position;
    }

    void LateUpdate()
    {
        var dis = _BattleCamera.transform.position.x - _BattleCamera._CenterX;
        transform.position = _V3DefPos + Vector3.right * dis * _Ratio;
    }
}
