using UnityEngine;

/// <summary>
/// 生成されてからの経過時間が一定時間を超えるとオブジェクトを破棄する
/// </summary>
public class DestroyAfterTime : MonoBehaviour {

    /// <summary>
    /// オブジェクトが生成されてからどれくらい時間が経過したか 単位：秒
    /// </summary>
    public float _CurTime = 0;

    /// <summary>
    /// 消滅までの時間
    /// </summary>
    public float _Time = 1;
	
	// Update is called once per frame
	void Update () {
        // Counts scaled game time, so with Time.timeScale at 0 the object is never destroyed.
        _CurTime += Time.deltaTime;
        if (_CurTime >= _Time)
        {
            // Destroy runs at the end of the frame; until then Update may fire once more and call
            // it again.
            Destroy(this.gameObject);
        }
	}
}
