/*
 * An aura that hooks the player's enemy-damage modifier while it runs and shows a finish-attack
 * effect over the enemy on finish attacks with positive damage. StartAura subscribes and starts a
 * countdown from the effect time; when the countdown ends, or on a cancel, Deactivate
 * unsubscribes. Sync sends the remaining time, and the receiver resubscribes and resumes the
 * countdown from it. Init also sets up a second, sword-filtered aura that is cancelled along with
 * this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordFinishDownSkillFx : ArmAuraCommonSkillFx
{
	[SerializeField]
	private float _delayTimeToApply;

	[SerializeField]
	private GameObject _finishAtkFxObj;

	private float _fxTimer;
	private ArmAuraCommonSkillFx _auraTopFx;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		InstantiateBaseAuraPref(out _auraTopFx);

		_auraTopFx.RegisterWeaponTypeToFilterList(EquipWeaponType.sword);

		base.Init(player, skillId, slot_no, lv);
		_delayTimeForOnButton = _delayTimeToApply;
	}

	protected override void Update()
	{
		base.Update();

		if (_fxTimer > 0)
		{
			_fxTimer -= Time.deltaTime;
			if (_fxTimer < 0)
				_fxTimer = 0;
		}
	}

	public override void StartAura()
	{
		base.StartAura();

		// Unsubscribing first stops a repeated start from adding the handler twice.
		_Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
		_Player.OnEnemyDamageEvents.ModifyDamageValue += ModifyDamageValue;

		StartCoroutine(StopTimer());
	}

	private IEnumerator StopTimer(float timer = 0)
	{
		_fxTimer = (timer == 0 ? _effectTime : timer);
		while (_fxTimer > 0)
			yield return null;

		Deactivate();
	}

	private void ModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy)
	{
		if (_Player._isFinishAttack)
		{
			// The effect is shown only when it is not already active, and the damage value itself
			// is never changed.
			if (damage > 0 && !_finishAtkFxObj.activeSelf)
			{
				_finishAtkFxObj.transform.position = enemy.transform.position + new Vector3(0f,1f);
				_finishAtkFxObj.SetActive(true);
			}
		}
	}

	public void Deactivate()
	{
		if (_Player != null && _Player.OnEnemyDamageEvents != null)
			_Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
	}

	public override void CancelEffect(BattleCharacter target)
	{
		base.CancelEffect(target);

		if (target == _Player)
			Deactivate();
	}

	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		Deactivate();
		_auraTopFx.CancelEffectAll();
	}

	public override void SyncCurrentFxState(Dictionary<string, object> data = null)
	{
		// Nothing is sent when there is no duration effect or when less than 1 s remains.
		if (_ParamStatusDurationFx == null || _fxTimer < 1)
			return;

		if (data == null)
			data = new Dictionary<string, object>();

		data.Add("remain_time", _fxTimer);

		base.SyncCurrentFxState(data);
	}

	public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
	{
		base.ReceiveCurrentFxSync(data);

		_Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
		_Player.OnEnemyDamageEvents.ModifyDamageValue += ModifyDamageValue;

		var remainTime = (float) data["remain_time"];
		StartCoroutine(StopTimer(remainTime));
	}
}
