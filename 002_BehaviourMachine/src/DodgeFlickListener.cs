/*
 * Turns a touch drag into a dodge direction. Tracking of a finger starts when its touch begins
 * more than 2% away from every screen edge and outside the dodge button's world rectangle. While
 * the finger moves, its world-space deltas are summed into flickVector, which also decays every
 * frame. On release, if the sum is longer than threshold, it becomes the local player's normalized
 * _DodgeDirection and BattleInput.instance.swiped is set; tracking ends either way.
 */
using UnityEngine;

/// <summary>
/// 回避ボタンのフリック操作を受け付ける
/// </summary>
public class DodgeFlickListener : LordaVik
{
	/// <summary>
	/// フリック操作を減速させるために参照する値　0で停止しない
	/// </summary>
	public float dumping = 5.0f;

	/// <summary>
	/// フリック操作により回避方向を得るのに必要なフリック操作の距離
	/// </summary>
	public float threshold = 0.3f;

	/// <summary>
	/// フリック操作を見ている指のID
	/// </summary>
	bool isFingerIdValid;
	int fingerId;

	/// <summary>
	/// フリック操作による座標移動量
	/// </summary>
	Vector3 flickVector;

	/// <summary>
	/// 前フレームのタッチ位置のワールド座標
	/// </summary>
	Vector3 prevPos;

	/// <summary>
	/// 回避ボタンのサイズを得るためのコンポーネント
	/// </summary>
	UIWidget buttonRoot;

    /// <summary>
    /// 開始処理
    /// </summary>
    void Start()
    {
		// Requires a UIWidget on the same object, since Touch reads its worldCorners.
		buttonRoot = this.GetComponent<UIWidget>();
		isFingerIdValid = false;
    }

    /// <summary>
    /// 毎フレーム更新処理
    /// </summary>
	void Update()
    {
		Touch();
    }

	/// <summary>
	/// タッチの状態に応じて回避機能を更新（スティック移動位置まとめ）
	/// </summary>
	void Touch()
	{
		if( !isFingerIdValid )
		{
			// フリック操作の監視中でないとき処理
			for( int i = 0; i < Input.touchCount; ++i )
			{
				// タッチ処理
				Touch touch = Input.GetTouch(i);
				// タッチ開始　
				if( touch.phase == TouchPhase.Began )
				{
					// On a 1000-pixel-wide screen, for example, x must lie strictly between 20 and
					// 980.
					if( Screen.width * 0.02f < touch.position.x &&
						touch.position.x < Screen.width * 0.98f &&
						Screen.height * 0.02f < touch.position.y &&
						touch.position.y < Screen.height * 0.98f )
					{
						// 実際の座標に変換
						Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(touch.position);
						// 回避ボタンのワールド判定
						Vector3[] corners = buttonRoot.worldCorners;
						// worldCorners[0] and [2] serve as the minimum and maximum of the button's
						// rectangle, and tracking starts only when the touch lies outside it.
						if( corners[0].x > pos.x || pos.x > corners[2].x ||
						    corners[0].y > pos.y || pos.y > corners[2].y )
						{
							// 回避ボタン以外にタップが行われたときフリック操作を監視する
							isFingerIdValid = true;
							// フリック操作を見る指のIDを保存する
							fingerId = touch.fingerId;

							prevPos = pos;
							flickVector = Vector3.zero;
							// Only the first qualifying touch in a frame starts tracking.
							return;
						}
					}
				}
			}
		}
		else
		{
            // 以前のフリック操作により求めた方向への入力を行ったのでフリック操作の減速処理を行う
            if (flickVector.sqrMagnitude > 0)
            {
				// 減速を行うと符号が変わったときは停止したものとする
                Vector3 vec = flickVector - flickVector * Time.deltaTime * dumping;
                // Each frame scales flickVector by 1 - deltaTime*dumping; for example, 1 - 0.016*5
                // = 0.92. When that factor is 0 or below, the vector is zeroed instead of
                // reversing.
                if (vec.sqrMagnitude > 0 && Vector3.Dot(flickVector, vec) > 0)
                {
                    flickVector = vec;
                }
                else
                {
                    flickVector = Vector3.zero;
                }
            }

            // フリック操作の監視処理
            for( int i = 0; i < Input.touchCount; ++i )
			{
				// タッチ処理
				Touch touch = Input.GetTouch(i);

				// フリック操作の監視対象であるか判定し処理
				if( touch.fingerId == fingerId )
				{
					if( touch.phase == TouchPhase.Moved )
					{
						// タッチ位置から座標移動量を求める
						Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(touch.position);
						// 座標移動量をフリック操作による移動量に加える
						flickVector += pos - prevPos;
						// タッチ位置を保存する
						prevPos = pos;
					}
					// 指を離したときチェック処理
					else if( touch.phase == TouchPhase.Ended )
					{
						// 指を離したときの座標移動量をフリック操作による移動量に加える
						Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(touch.position);
						flickVector += pos - prevPos;

						// 閾値を超える移動量があった場合フリックとみなしてPlayerに通知
                        if (flickVector.magnitude > threshold)
                        {
                            // threshold is compared in the UI camera's world units, not pixels,
                            // and LocalPlayer must exist at this point.
                            PlayerCharacter.LocalPlayer._DodgeDirection = flickVector.normalized;
                            BattleInput.instance.swiped = true;
                        }

						// 回避ボタンの監視を終了する
						isFingerIdValid = false;
					}

					break;
				}
			}
		}
	}
}
