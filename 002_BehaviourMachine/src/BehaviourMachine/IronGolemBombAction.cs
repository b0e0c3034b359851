/*
 * Drops mines from the golem's pods. On each tick it walks the Bombs list, and each inactive mine
 * that passes a Percent roll gets random fall, drift, roll, fuse and bounce values. That mine also
 * gets the golem's z as its ground and a start point at the left or right pod. The node returns
 * Success on every tick.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {

/// <summary>
/// Iron_Golem用の機雷投下用
/// </summary>
[NodeInfo(
	category = "Extends/Action/", 
	description = "Iron_Golem用の機雷投下用"
	)]
public class IronGolemBombAction : CharacterAction
{
	/// <summary>
	/// IronGolem自身を設定
	/// </summary>
	[Tooltip("IronGolem自身を設定")]
	public GameObject IronGolem;
	
	/// <summary>
	/// IronGolemBombを貼り付けたPrefabを指定
	/// </summary>
	[Tooltip("IronGolemBombを貼り付けたPrefabを指定")]
	public GameObject[] Bombs;
	
	/// <summary>
	/// {0:左のPod,1:右のPod}
	/// </summary>
	[Tooltip("0:左のPod 1:右のPod")]
	public GameObject[] Offset;
	
	IronGolemBomb Target;
	
	/// <summary>
	/// 落下速度
	/// FallSpeed[0]以上、FallSpeed[1]以下の範囲からランダムに選択されます。
	/// </summary>
	[Tooltip("落下速度")]
	public float[] FallSpeed = new float[]{8, 12};
	
	/// <summary>
	/// x軸移動量
	/// MoveScale[0]以上、MoveScale[1]以下の範囲からランダムに選択されます。
	/// </summary>
	[Tooltip("x軸移動量")]
	public float[] MoveScale = new float[]{1, 3};
	
	/// <summary>
	/// 回転の速度
	/// RollScale[0]以上、RollScale[1]以下の範囲からランダムに選択されます。
	/// </summary>
	[Tooltip("回転の速度")]
	public float[] RollScale = new float[]{10, 20};
	
	/// <summary>
	/// バウンド終了から爆発までの時間
	/// ExplosiveTime[0]以上、ExplosiveTime[1]以下の範囲からランダムに選択されます。
	/// </summary>
	[Tooltip("バウンド終了から爆発までの時間")]
	public float[] ExplosiveTime = new float[]{1.0f, 1.5f};
	
	/// <summary>
	/// 爆発してから消えるまで
	/// アニメーションの尺に合わせてどうぞ
	/// </summary>
	[Tooltip("爆発してから消えるまで アニメーションの尺に合わせてどうぞ")]
	public float EraseTime = 1.5f;
	
	/// <summary>
	/// 高さがこの値以下になったらバウンドしない
	/// </summary>
	[Tooltip("高さがこの値以下になったらバウンドしない")]
	public float[] Bounce_Limit = new float[]{0.5f, 0.7f};
	
	/// <summary>
	/// 各機雷がどれぐらいの割合で発動するか
	/// </summary>
	[Tooltip("各機雷がどれぐらいの割合で発動するか")]
	public float Percent = 50;
	
	/// <summary>
	/// 1回接地する毎にどれぐらい跳ねるか
	/// 1で減らず0.3なら3割程度に
	/// </summary>
	[Tooltip("1回接地する毎にどれぐらい跳ねるか 1で減らず0.3なら3割程度に")]
	public float Bounce_Multiply = 0.15f;
	
	/// <summary>
	/// 跳ねる時の減衰率
	/// 1でそのまま
	/// 2で半分の速度に
	/// </summary>
	[Tooltip("跳ねる時の減衰率 1でそのまま 2で半分の速度に")]
	public float FallSpeed_Dumping = 1.5f;
	
	public override Status Update ()
	{
		base.Update ();
		// Mines are released only while this node's status is not already Success.
		if (status != Status.Success) {
				foreach (GameObject Bomb in Bombs) {
					// Active mines are skipped, so one in flight is not reset. Range(0,100) yields
					// 0 to 99, so a Percent of 50 launches about half of the idle mines.
					if (!Bomb.active && Random.Range (0, 100) < Percent) {
						IronGolemBomb BombTarget = Bomb.GetComponent<IronGolemBomb> ();
						
						// Integer Range(0,2) gives 0 or 1.
						BombTarget.RollVecNum = Random.Range(0, 2);
						// The float Range calls pick a value between the two entries of each
						// array, for example a FallSpeed between 8 and 12, so every range array
						// needs at least two entries.
						BombTarget.FallSpeed = Random.Range (FallSpeed [0], FallSpeed [1]);
						BombTarget.MoveScale = Random.Range (MoveScale [0], MoveScale [1]);
						BombTarget.RollScale = Random.Range (RollScale [0], RollScale [1]);
						BombTarget.ExplosiveTime = Random.Range (ExplosiveTime [0], ExplosiveTime [1]);
						BombTarget.Bounce_limit = Random.Range (Bounce_Limit [0], Bounce_Limit [1]);
						BombTarget.EraseTime = EraseTime;
						
						// The golem's current z is handed to the mine as its ground value.
						BombTarget.Ground = IronGolem.transform.position.z;
						BombTarget.Bounce_Multiply = Bounce_Multiply;
						BombTarget.FallSpeed_Damping = FallSpeed_Dumping;
						
						// The mine is activated before it is placed. A name containing "L_Mine"
						// uses the left pod, Offset[0], and any other name uses the right pod.
						Bomb.SetActive (true);
						if (Bomb.name.Contains ("L_Mine")) {
							Bomb.transform.position = Offset [0].transform.position;
						} else {
							Bomb.transform.position = Offset [1].transform.position;
						}
						Bomb.transform.localRotation = new Quaternion(0,0,0,0);
						
					}
				}
		}
		return Status.Success;
	}
}

}
