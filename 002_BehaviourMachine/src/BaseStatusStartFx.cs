using UnityEngine;
using System.Collections;

public class BaseStatusStartFx : LordaVik
{
	public ParticleSystem _ParticleSystem;

	public event System.Action _EndEvent;

	/// <summary>
	/// 起動時に終了判定
	/// </summary>
	void OnEnable()
	{
		// エフェクト再生開始
		StartCoroutine(CheckPlaying());
	}

	/// <summary>
	/// ワンショットのエフェクト
	/// </summary>
	IEnumerator CheckPlaying()
	{
		// Wait one frame so the system has begun playing before it is checked.
		yield return null;
		while (_ParticleSystem.isPlaying)
		{
			yield return null;
		}

		if (_EndEvent != null)
		{
			_EndEvent.Invoke();
			// Cleared so listeners fire once; a later enable needs fresh subscribers.
			_EndEvent = null;
		}

		gameObject.SetActive(false);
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

		gameObject.SetActive(false);
	}
}
