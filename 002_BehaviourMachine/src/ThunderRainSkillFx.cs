/*
 * Drives a thunder skill in two phases, each started separately. StartThunderFxOnly detaches
 * _FxRoot at the player, flashes decorative bolts at random spots until _FxOnlyMinTime has passed,
 * then reattaches it. StartDamageFx strikes up to _DamageFxMaxCnt active enemies in list order,
 * applies each hit 0.2 s after its bolt, and then sends a state-machine event. Each phase keeps
 * its coroutine handle, so restarting a phase stops its earlier run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThunderRainSkillFx : BaseSkillFx
{
	public Transform _FxRoot;

	public List<Transform> _DamageFxList;

	public List<Transform> _FxOnlyList;

	public int _FxOnlyCnt = 10;

	public int _DamageFxMaxCnt = 20;

	public float _delayStartFxOnly = 0.5f;

	public float _delayStartDamageFx;

	public float _FxOnlyMinTime = 2f;

	private float _timer;

	private Coroutine _fxOnlyRoutine;

	private Coroutine _damageFxRoutine;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		// Overrides the skill data's condition type on every Init.
		_SkillData.main_condition_type = 2;
	}

	public void StartThunderFxOnly()
	{
		_FxRoot.parent = null;
		_FxRoot.position = base._Player.transform.position;
		_timer = 0f;
		if (_fxOnlyRoutine != null)
		{
			StopCoroutine(_fxOnlyRoutine);
			_fxOnlyRoutine = null;
		}
		_fxOnlyRoutine = StartCoroutine(StartThunderFxOnlyRoutine());
	}

	private IEnumerator StartThunderFxOnlyRoutine()
	{
		yield return new WaitForSeconds(_delayStartFxOnly);
		int i = 0;
		float timeSpan = 0.3f;
		while (true)
		{
			// Time is added per flash before the wait. With _FxOnlyMinTime 2 the counter reaches
			// 2.1 on the seventh flash, so seven bolts appear.
			_timer += timeSpan;
			int index = i++ % _FxOnlyList.Count;
			Transform fx = _FxOnlyList[index];
			// Switching a reused bolt off and then on restarts it.
			fx.gameObject.SetActive(value: false);
			fx.gameObject.SetActive(value: true);
			// Bolts scatter around this object's position, not around _FxRoot's.
			float x = base.transform.position.x + Random.Range(-6.5f, 6.5f);
			float y = base.transform.position.y + Random.Range(3f, 5.5f);
			fx.position = new Vector3(x, y, y);
			PlaySE(2, 9, 0.25f);
			yield return new WaitForSeconds(timeSpan);
			if (_timer > _FxOnlyMinTime)
			{
				break;
			}
		}
		ReturnFxRoot();
	}

	public void StartDamageFx()
	{
		if (_damageFxRoutine != null)
		{
			StopCoroutine(_damageFxRoutine);
			_damageFxRoutine = null;
		}
		_damageFxRoutine = StartCoroutine(StartDamageFxRoutine());
	}

	private IEnumerator StartDamageFxRoutine()
	{
		yield return new WaitForSeconds(_delayStartDamageFx);
		List<EnemyCharacter> enemies = SingletonMonoBehaviour<EnemyManager>.instance._activeEnemies;
		// For example, 25 active enemies with a cap of 20 give 20 strikes.
		int cnt = ((enemies.Count < _DamageFxMaxCnt) ? enemies.Count : _DamageFxMaxCnt);
		float timeSpan = 0.2f;
		int i = 0;
		while (i < cnt)
		{
			// The enemy list can shrink during the waits, so the loop can also stop early.
			if (enemies.Count <= i)
			{
				break;
			}
			EnemyCharacter enemy = enemies[i];
			int index = i % _DamageFxList.Count;
			Transform fx = _DamageFxList[index];
			fx.gameObject.SetActive(value: true);
			fx.position = enemy.transform.position + new Vector3(0f, 5.5f, 0f);
			PlaySE(2, 9, 0.25f);
			// This timer is not tied to a game object, so the captured enemy is still hit if the
			// coroutine is stopped afterwards.
			LeanTween.delayedCall(0.2f, (System.Action)delegate
			{
				OnHit(enemy._MainBodyGroup);
			});
			yield return new WaitForSeconds(timeSpan);
			i++;
		}
		yield return new WaitForSeconds(0.5f);
		base._Fsm.SendEvent(-489674914);
	}

	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
		base.OnHit(aBodyCollGroup);
		PlaySE(2, 10);
	}

	public void ReturnFxRoot()
	{
		_FxRoot.parent = base.transform;
	}
}
