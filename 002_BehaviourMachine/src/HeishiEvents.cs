/*
 * Every 0.2 seconds while enabled, this checks whether the target player's position lies inside
 * any HitBox under changeModeHitBoxList. When that result differs from isAtkStyle and the current
 * state name contains WALK, RUN, IDLE, WAITINGMOVE or WAITINGAFTERIDLE, it sends ATKSTYLE_CHANGE
 * to the master state machine. The check loop starts in OnEnable and stops in OnDisable, and it
 * reads the hitboxList that Awake fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BehaviourMachine;

public class HeishiEvents : MonsterEvents {
	public bool isAtkStyle;

	public GameObject changeModeHitBoxList;
	//	攻撃、防御モードを制御するGridのリスト
	private List<HitBox> hitboxList = new List<HitBox>();

	private Coroutine gridHitCheckRoutine;

	protected override void Awake()
	{
		base.Awake();

		var priams = changeModeHitBoxList.GetComponentsInChildren<HitBox>();
		hitboxList.AddRange(priams);
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		gridHitCheckRoutine = StartCoroutine( GridHitCheck() );
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		if(gridHitCheckRoutine != null) {
			StopCoroutine( gridHitCheckRoutine );
			gridHitCheckRoutine = null;
		}
	}

	//	攻撃Gridの判定
	IEnumerator GridHitCheck()
	{
		while(true) {
			if(_EnemyCharacter._targetPlayerChara != null) {
				bool isHit = false;
				int i = 0;
				//プレイヤーの座標がリストGridに触れているかどうかチェック
				while(i < hitboxList.Count && !isHit) {
					isHit = hitboxList[i].HitCheck(_EnemyCharacter._targetPlayerChara.transform.position);
					i++;
				}
				//	Gridに触れた状態だった時、攻撃に切り替え
				//	触れてない状態だった時、防御モードに切り替え
				if(isAtkStyle != isHit && ValidateAtkStyle()) {
					_EnemyCharacter._fsm.SendEventMasterOnly((int)FsmEventId.ATKSTYLE_CHANGE);
				}
			}
			yield return new WaitForSeconds(0.2f);
		}
	}

	bool ValidateAtkStyle() {
		var currentState = _EnemyCharacter._fsm.enabledState;
		if(currentState.stateName.ToUpper().Contains("WALK")			||
		   currentState.stateName.ToUpper().Contains("RUN")				||
		   currentState.stateName.ToUpper().Contains("IDLE")			||
		   currentState.stateName.ToUpper().Contains("WAITINGMOVE")		||
		   currentState.stateName.ToUpper().Contains("WAITINGAFTERIDLE")	)
		{
			return true;
		}
		return false;
	}
}
