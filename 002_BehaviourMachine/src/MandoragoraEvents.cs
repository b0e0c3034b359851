/*
 * Event hooks for a monster that starts hidden, with its main body open only to ground-only
 * attacks. A hit taken while not already countering and not dead stops the shake, sets
 * Counter_Hide and sends TO_DAMAGE. The blown-damage end event clears the flag again. HitCheck
 * reports whether the target stands in any of the character's hit boxes.
 */
using UnityEngine;
using BehaviourMachine;

public class MandoragoraEvents : MonsterEvents {
	public bool Counter_Hide;
	
	private Shaker _shaker;

	public bool Set_Hidden_Start = true;

	protected override void Awake()
	{
		base.Awake();
		// HiddenStateEnable returns without effect if _EnemyCharacter is still null at this point.
		if(Set_Hidden_Start) {
			HiddenStateEnable();
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		Counter_Hide = false;

		if(_shaker == null) _shaker = _EnemyCharacter.GetComponent<Shaker>();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		Counter_Hide = false;
	}

	public void HitCheck() {
		if(_EnemyCharacter._target != null) {
			// Null boxes are skipped. The first box containing the target sends PLAYER_IN_AREA and
			// returns; otherwise, and also when there is no target, PLAYER_OUTOF_AREA is sent.
			for(int i = 0, length = _EnemyCharacter._hitBoxes.Length; i < length; i++) {
				HitBox box = _EnemyCharacter._hitBoxes[i];
				if(box == null) continue;
				if(box.HitCheck(_EnemyCharacter._target.transform.position)) {
					_fsm.SendEventMasterOnly((int)FsmEventId.PLAYER_IN_AREA);
					return;
				}
			}
		}
		_fsm.SendEventMasterOnly((int)FsmEventId.PLAYER_OUTOF_AREA);
	}

	public override void OnHitReceived()
	{
		if(!Counter_Hide && !_EnemyCharacter._isDead) {
			var currentState = _fsm.enabledState;
				
			// During a blown-damage state the hit only clears the counter flag, and no counter
			// starts.
			if(currentState.stateName.ToUpper().Contains("DMGBLOWN")) {
				_EnemyCharacter._counterFlag = false;
				return;
			}

			//被ダメージでカウンターフラグがON（無敵状態中）でなければ
			//特殊カウンター処理
			StopShake();
			SetCounter_Hide();
			_fsm.SendEventMasterOnly((int)FsmEventId.TO_DAMAGE);
		}
		else {
			_EnemyCharacter._counterFlag = false;
		}
	}

	public override void OnDmgBlownEndEnable ()
	{
		base.OnDmgBlownEndEnable ();
		EndCounter_Hide();
	}

	public void EndCounter_Hide() {
		Counter_Hide = false;
		_EnemyCharacter._counterFlag = false;
	}

	public void SetCounter_Hide() {
		Counter_Hide = true;
	}

	public void StopShake() {
		_shaker.DoShake(0f, 0f, 0f);
	}

	/// <summary>
	/// Atk2Start and Atk2End must be called in pairs, since each adds or removes 5 on the attack
	/// multiplier.
	/// </summary>
	public void Atk2Start() {
		_EnemyCharacter._BattleParamMul.atk += 5;
	}

	public void Atk2End() {
		_EnemyCharacter._BattleParamMul.atk -= 5;
	}

	public void HiddenStateEnable() {
		if (_EnemyCharacter == null) {
			return;
		}

		_EnemyCharacter._MainBodyGroup._BodyTargetType = AtkTargetType.GROUND_ONLY;
	}

	public void HiddenStateDisable() {
		_EnemyCharacter._MainBodyGroup._BodyTargetType = AtkTargetType.ALL;
	}
}
