/*
 * Fires a row of sword children one at a time whenever the player's attack becomes enabled. Init
 * turns a single serialized sword into three and lays all swords out in numbered slots.
 * StartAttackFx enables the swords one by one and subscribes to the attack event, with a timer
 * that drops the subscriptions after effectTime. Each shot fires the current sword, then
 * LoadNextSword moves every slot number down by one, sends the fired sword to the back and slides
 * idle tracers to their new slots.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class ShootingSwordSkillFx : BaseSkillFx
{
	[SerializeField]
	private ShootingSwordChildSkillFx[] _swordFxList;

	[SerializeField]
	private float _delayShot;

	private ShootingSwordChildSkillFx _curShotFx;
	private bool _noShotFx;

	/// <summary>
	/// This is the slot 0 local position, and each further slot is shifted by _swordLPosDiff, so
	/// slot 2 sits at (-2.2, 0.4).
	/// </summary>
	private Vector3 _swordShotLPos = new Vector3(-1.8f, 2f);
	private Vector3 _swordLPosDiff = new Vector3(-0.2f, -0.8f);

	/// <summary>
	/// Number of extra copies made when only one sword is serialized, which gives three swords in
	/// total.
	/// </summary>
	private int _childFxCloneNum = 2;

	private IDisposable _eventWatcher;
	private IDisposable _timeWatcher;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);

		// Cloning happens only for a single serialized sword; a list of two or more is used as it
		// is.
		if (_swordFxList.Length == 1)
		{
			var swordFxList = new List<ShootingSwordChildSkillFx>();

			var prefab			= _swordFxList[0].gameObject;
			var mainSwordFx	= _swordFxList[0];

			swordFxList.Add(mainSwordFx);

			for (var i = 0; i < _childFxCloneNum; i++)
			{
				var cloneObj	= Instantiate(prefab);				
				cloneObj.ResetTransform(gameObject);
				// Clone i is placed (i+1) offsets from the prefab, but ResetSwordFxPos then
				// overwrites the position of every sword.
				cloneObj.transform.localPosition = prefab.transform.localPosition + _swordLPosDiff * (i + 1);

				var swordFx = cloneObj.GetComponent<ShootingSwordChildSkillFx>();
				swordFxList.Add(swordFx);
			}

			_swordFxList = swordFxList.ToArray();
		}

		for (var i = 0; i < _swordFxList.Length; i++)
		{
			var swordFx = _swordFxList[i];
			swordFx.Init(player, skillId, slot_no, lv);
		}

		ResetSwordFxPos();
	}

	private void ResetSwordFxPos()
	{
		for (var i = 0; i < _swordFxList.Length; i++)
		{
			var swordFx		= _swordFxList[i];

			swordFx.transform.parent										= transform;
			swordFx.transform.localRotation							= Quaternion.identity;
			swordFx.transform.localPosition							= _swordShotLPos + _swordLPosDiff * i;
			// The tracer starts at the sword's slot; reloads later tween the tracer, not the
			// sword.
			swordFx.tracerObj.transform.localPosition				= swordFx.transform.localPosition;
			// swordNo is the slot index, and the sword in slot 0 is the one fired next.
			swordFx.swordNo															= i;
		}

		_curShotFx = _swordFxList[0];
	}

	public void StartAttackFx()
	{
		// Calling this while a subscription still exists first hides all swords at once and drops
		// the old subscriptions.
		if (_eventWatcher != null)
		{
			StopAttackFx(true);
		}

		StartCoroutine(StartAttackFxRoutine());			

		// ThrottleFirst ignores further attack events that come within 0.3 s of one that fired a
		// shot.
		_eventWatcher = Observable.FromEvent(
			h => _Player.OnPlayerAtkEnable += h,
			h => _Player.OnPlayerAtkEnable -= h)
		.ThrottleFirst(TimeSpan.FromSeconds(0.3))
		.Subscribe(damage =>
		{
			StartShot();	
		}).AddTo(this);

		// When effectTime runs out, only the subscriptions end; the swords stay active until
		// StopAttackFx is called.
		_timeWatcher = Observable.Timer(TimeSpan.FromSeconds(effectTime))
		.Subscribe(_ =>
		{
			DisposeSubscriber();
		});
	}

	private IEnumerator StartAttackFxRoutine()
	{
		ResetSwordFxPos();

		var wait = new WaitForSeconds(0.3f);

		for (var i = 0; i < _swordFxList.Length; i++)
		{
			var swordFx = _swordFxList[i];

			swordFx.gameObject.SetActive(true);

			yield return wait;
		}
	}

	public void StartShot()
	{
		// This flag is set while LoadNextSword waits for an idle sword to reach slot 1.
		if (_noShotFx)
			return;

		var shotFx = _curShotFx;
		shotFx.ShotSword();

		var stateNameHash = Animator.StringToHash("sword spawn");

		// 이펙트를 쏘는 타이밍에 다른 스크립트에서 이펙트가 활성화 됐음을 알려주기 때문에,
		// 이펙트가 실제로 쏴지는 타이밍을 정확하게 알려줄 필요가 있음.
		shotFx.smTrigger.OnStateEnterAsObservable()
		.First(info => info.StateInfo.shortNameHash == stateNameHash)
		.Subscribe(info =>
		{
			// swordNo is read when the callback runs, not when the subscription is made.
			shotFx.tracerObj.transform.localPosition = _swordShotLPos + _swordLPosDiff * shotFx.swordNo;
		}).AddTo(this);

		LoadNextSword();
	}

	private void LoadNextSword()
	{
		// Picks the idle sword in slot 1, the next in line. If there is none, it retries every 0.3
		// s without shifting any slots.
		var first = _swordFxList.FirstOrDefault(fx => !fx.isAttacking && fx.swordNo == 1);
		if (first == null)
		{
			_noShotFx = true;
			this.WaitThenCallbackRoutine(0.3f, LoadNextSword);
			return;
		}
		else
		{
			_curShotFx = first;
			_noShotFx = false;
		}

		for (var i = 0; i < _swordFxList.Length; i++)
		{
			var shotFx = _swordFxList[i];

			// Shifts every slot down by one and wraps below zero to the last slot, so with three
			// swords 0→2, 1→0 and 2→1.
			shotFx.swordNo--;
			if (shotFx.swordNo < 0)
				shotFx.swordNo = _swordFxList.Length - 1;

			// Cancels any earlier slide so that only one tween moves each tracer.
			if (LeanTween.isTweening(shotFx.tracerObj))
				LeanTween.cancel(shotFx.tracerObj);

			// Swords that are attacking keep their tracer where it is.
			if (shotFx.isAttacking)
				continue;

			var newLPos = _swordShotLPos + _swordLPosDiff * shotFx.swordNo;
			// After a 0.3 s delay, slides the tracer to its new slot over 0.3 s, and stops if the
			// sword starts attacking in the meantime.
			LeanTween.value(shotFx.tracerObj, pos =>
			{
				if (shotFx.isAttacking == false)
					shotFx.tracerObj.transform.localPosition = pos;
				else
					LeanTween.cancel(shotFx.tracerObj);

			}, shotFx.tracerObj.transform.localPosition, newLPos, 0.3f).setEase(LeanTweenType.easeOutCubic).setDelay(0.3f);
		}
	}

	public void StopAttackFx(bool suddenly = false)
	{
		foreach (var swordFx in _swordFxList)
		{
			if (swordFx.gameObject.activeSelf)
			{
				if (LeanTween.isTweening(swordFx.tracerObj))
					LeanTween.cancel(swordFx.tracerObj);

				// A normal stop uses the sword's Deactivate, while a sudden stop hides the sword
				// at once.
				if (suddenly == false)
					swordFx.Deactivate();
				else
					swordFx.gameObject.SetActive(false);
			}
		}

		DisposeSubscriber();
	}

	private void DisposeSubscriber()
	{
		if (_eventWatcher != null)
		{
			_eventWatcher.Dispose();
			_eventWatcher = null;
		}
		if (_timeWatcher != null)
		{
			_timeWatcher.Dispose();
			_timeWatcher = null;
		}
	}

	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		StopAttackFx(false);
	}
}
