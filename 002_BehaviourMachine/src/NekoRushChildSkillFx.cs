/*
 * Spawns a decoy in front of the player, pulls enemies onto it, waits for one to come close, then
 * runs a repeating rush hit. A parent skill shows it through StartFx, and StartDecoy,
 * CheckEnemyApproach and RushStart each wait their own delay in a coroutine. StartFx detaches the
 * object into the world, and StopFx returns it to the parent remembered in Init. Decoyed enemies
 * are tracked in _decoyedEnemyList so that a damage hook, a timeout or CancelAllDecoyed can
 * restore their normal targeting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NekoRushChildSkillFx : BaseSkillFx
{
	[SerializeField]
	private GameObject[] _fxObjs;

	[SerializeField]
	private BattleGridSystem _gridSystem;

	[SerializeField]
	private HitCollider _atkStartArea;

	[SerializeField]
	private float _moveX;

	[SerializeField]
	private float _decoyTime;

	[SerializeField]
	private float _hitSpanTime;

	private Transform _defaultParent;

	/// <summary>
	/// Enemies currently pulled onto this decoy. CancelDecoyed removes entries, so CancelAllDecoyed
	/// walks a copy of this list.
	/// </summary>
	private List<EnemyCharacter> _decoyedEnemyList = new List<EnemyCharacter>();

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		// StopFx returns the object to the parent captured here.
		_defaultParent = base.transform.parent;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Every extra effect object starts hidden each time the decoy appears.
		for (int i = 0; i < _fxObjs.Length; i++)
		{
			_fxObjs[i].SetActive(false);
		}
	}

	public void StartFx()
	{
		base.transform.parent = null;
		// A direction of 0 or below counts as facing left. With _moveX 3 and the player at x 10,
		// facing left puts the decoy at x 7 and facing right puts it at x 13.
		float offsetX = ((base._Player._direction <= 0) ? (0f - _moveX) : _moveX);
		Vector3 position = base._Player.transform.position;
		base.transform.position = new Vector3(position.x + offsetX, position.y, position.z);
		// Colliders stay off until RushStartRoutine turns them on.
		base._WeaponCollGroup.gameObject.SetActive(value: false);
		base.gameObject.SetActive(value: true);
	}

	public void StopFx()
	{
		base.transform.parent = _defaultParent;
		base.transform.localPosition = Vector3.zero;
		base.transform.localRotation = Quaternion.identity;
		base.gameObject.SetActive(value: false);
	}

	public void StartDecoy(float delay)
	{
		StartCoroutine(StartDecoyRoutine(delay));
	}

	private IEnumerator StartDecoyRoutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		List<EnemyCharacter> enemies = BattleCharacterList.activeEnemies;
		foreach (EnemyCharacter enemy in enemies)
		{
			if (enemy == null)
			{
				continue;
			}
			float atkRate = base._Player._BattleParam.badstatus_ratio.GetAtkRate(BadStatusType.decoyed);
			float defRate = enemy._BattleParam.badstatus_ratio.GetDefRate(BadStatusType.decoyed);
			// The integer Range excludes its upper bound, so rand is 1 to 99. With atkRate 0 and
			// defRate 50 the threshold is 50, so about half the rolls pass; with both rates at 0
			// every roll passes.
			int rand = Random.Range(1, 100);
			if (rand <= 100f + atkRate - defRate)
			{
				enemy._target = base.gameObject;
				enemy.targetBattleGridSystem = _gridSystem;
				enemy._ignoreSelectTarget = true;
				DecoyedStatus.ApplyDecoy(enemy, _decoyTime);
				_decoyedEnemyList.Add(enemy);
				// Removing before adding keeps a single subscription however many enemies are
				// decoyed.
				base._Player.OnEnemyDamageEvents.ModifyAttackValueOnDamage -= ModifyAttackValueOnDamage;
				base._Player.OnEnemyDamageEvents.ModifyAttackValueOnDamage += ModifyAttackValueOnDamage;
			}
		}
	}

	private void ModifyAttackValueOnDamage(ref AttackValues attackValues, PlayerCharacter player, EnemyCharacter enemy)
	{
		// A hit from another player, or one with no fixed damage, cancels the decoy on the enemy
		// that was hit and then drops the hook for all enemies.
		if (player != base._Player || attackValues.fixed_damage == 0f)
		{
			CancelDecoyed(enemy);
			base._Player.OnEnemyDamageEvents.ModifyAttackValueOnDamage -= ModifyAttackValueOnDamage;
		}
	}

	public void CheckEnemyApproach(float delay)
	{
		StartCoroutine(CheckEnemyApproachRoutine(delay));
	}

	private IEnumerator CheckEnemyApproachRoutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		float startTime = Time.time;
		// Polls every frame for at most _decoyTime seconds after the delay.
		while (_decoyTime > Time.time - startTime)
		{
			List<EnemyCharacter> enemies = BattleCharacterList.activeEnemies;
			for (int i = 0; i < enemies.Count; i++)
			{
				EnemyCharacter enemy = enemies[i];
				if (!(enemy == null) && enemy.gameObject.activeSelf && _atkStartArea.HitCheck(enemy.transform.position))
				{
					// The first active enemy inside the start area ends the wait, and the decoys
					// stay in place for the rush.
					base._Fsm.SendEvent(-489674914);
					yield break;
				}
			}
			yield return null;
		}
		// Timeout path: no enemy came close, so the decoy returns to its parent and every active
		// enemy's effect is cancelled.
		StopFx();
		foreach (EnemyCharacter activeEnemy in BattleCharacterList.activeEnemies)
		{
			if (activeEnemy != null)
			{
				CancelEffect(activeEnemy);
			}
		}
	}

	public void RushStart(float delay)
	{
		StartCoroutine(RushStartRoutine(delay));
	}

	private IEnumerator RushStartRoutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		base._WeaponCollGroup.gameObject.SetActive(value: true);
		// One WaitForSeconds is reused for every tick. The loop only ends when the coroutine
		// stops, for example when StopFx disables the object.
		WaitForSeconds hitSpan = new WaitForSeconds(_hitSpanTime);
		while (true)
		{
			HitActivate();
			yield return hitSpan;
		}
	}

	private void CancelDecoyed(EnemyCharacter enemy)
	{
		enemy.RemoveBadStatus(BadStatusType.decoyed);
		enemy._ignoreSelectTarget = false;
		enemy.targetBattleGridSystem = null;
		// With the forced target cleared, the enemy chooses a target on its own again.
		enemy.SelectTarget();
		_decoyedEnemyList.Remove(enemy);
	}

	public void CancelAllDecoyed()
	{
		EnemyCharacter[] decoyedEnemies = _decoyedEnemyList.ToArray();
		foreach (EnemyCharacter enemy in decoyedEnemies)
		{
			if (enemy != null)
			{
				CancelDecoyed(enemy);
			}
		}
	}

	public override void CancelEffect(BattleCharacter target)
	{
		base.CancelEffect(target);
		// Checked for null because this can run through the parent skill's cancel, not only after
		// StartDecoy.
		if (base._Player.OnEnemyDamageEvents != null)
		{
			base._Player.OnEnemyDamageEvents.ModifyAttackValueOnDamage -= ModifyAttackValueOnDamage;
		}
		if (target is EnemyCharacter)
		{
			CancelDecoyed(target as EnemyCharacter);
		}
	}
}
