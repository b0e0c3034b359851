/*
 * Runs a status effect for a set time: StartFx records the target and, for a positive time, starts
 * a coroutine that waits while Update counts the remaining time down to zero. When runEnd is set,
 * expiry invokes the end event, clears it, hides the object and drops the target; StopFx does the
 * same at any moment.
 */
using UnityEngine;
using System.Collections;

/// <summary>時間が設定できるStatusFX用</summary>
public class BaseDurationStatusFx : LordaVik
{
	public BattleCharacter _TargetChara;

	public float _RemainingTime;

	public event System.Action _EndEvent;

	/// <summary>
	/// エフェクト開始
	/// </summary>
	/// <param name="target">ターゲット</param>
	/// <param name="time">エフェクト時間</param>
	/// <param name="runEnd">終了時にエフェクトを消すか</param>
	public void StartFx(BattleCharacter target, float time = 0, bool runEnd = false)
	{
		_TargetChara = target;

		// With zero or a negative time, no countdown starts, so the effect stays until StopFx is
		// called.
		if (time > 0)
		{
			_RemainingTime = time;
			// エフェクト再生開始
			StartCoroutine(CheckPlaying(runEnd));
		}
	}

	/// <summary>
	/// StatusEndでTimeScaleが0になるため、こっちも止める
	/// </summary>
	void Update()
	{
		if(_RemainingTime > 0)
		{
			_RemainingTime -= Time.deltaTime;
			if(_RemainingTime < 0)
			{
				_RemainingTime = 0;
			}
		}
	}

	/// <summary>
	/// 残り時間が無くなるまで待つ
	/// </summary>
	IEnumerator CheckPlaying(bool runEnd)
	{
		// エフェクト再生終了を待つ
		while (_RemainingTime > 0)
		{
			yield return null;
		}

		// とちゅう出なら後始末
		if (runEnd)
		{
			if (_EndEvent != null)
			{
				_EndEvent.Invoke();
				_EndEvent = null;
			}

			gameObject.SetActive(false);
			_TargetChara = null;
		}
	}

	/// <summary>
	/// BattleCharacterから途中で非表示に出来るように
	/// </summary>
	public void StopFx()
	{
		if (_EndEvent != null)
		{
			_EndEvent.Invoke();
			_EndEvent = null;
		}

		if (gameObject != null)
		{
			gameObject.SetActive(false);
		}

		_TargetChara = null;
	}
}
