/*
 * Sends a blast head along the rotated local X axis and trails shock waves behind it. When the
 * head arrives, the shot returns to its parent and hides.
 */
using System.Collections;
using UnityEngine;

public class ShockStingerChildSkillFx : BaseSkillFx
{
	public float _moveX = 20f;

	public float _time = 1.2f;

	public float _ZAngle;

	public Transform _HeadBlastTra;

	public Transform[] _ShockWaveTraList;

	private Transform _DefaultParent;

	protected override void Awake()
	{
		base.Awake();
		_DefaultParent = base.transform.parent;
	}

	private void ResetPos()
	{
		base.transform.position = base._Player.transform.position;
		_HeadBlastTra.localPosition = Vector3.zero;
		foreach (Transform shockWave in _ShockWaveTraList)
		{
			shockWave.localPosition = Vector3.zero;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		base.transform.parent = null;
		ResetPos();
		// Only the z angle is set. The tween below moves along local X, so the shot travels at
		// this angle.
		base.transform.SetLocalEulerAnglesZ(_ZAngle);
		LeanTween.moveLocalX(_HeadBlastTra.gameObject, _moveX, _time).setOnComplete((System.Action)delegate
		{
			base.transform.parent = _DefaultParent;
			Deactivate();
		});
		StartCoroutine(RunShockWaveRoutine());
	}

	private IEnumerator RunShockWaveRoutine()
	{
		// Ten waves, one every 0.2 s, reuse the list round-robin; with three waves the order is 0,
		// 1, 2, 0 and so on. Each wave appears 3 units behind the head's current position.
		for (int i = 0; i < 10; i++)
		{
			yield return new WaitForSeconds(0.2f);
			int index = i % _ShockWaveTraList.Length;
			Transform shockwave = _ShockWaveTraList[index];
			shockwave.gameObject.SetActive(value: true);
			shockwave.localPosition = _HeadBlastTra.localPosition + new Vector3(-3f, 0f, 0f);
			shockwave.SetLocalEulerAnglesY(0f);
		}
	}

	public void Deactivate()
	{
		// Guard that makes a second call a no-op, for example when both the tween and the parent's
		// transition call Deactivate.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		base.transform.parent = _DefaultParent;
		// Hiding goes through WaitThenCallbackRoutine with zero delay rather than running inline.
		this.WaitThenCallbackRoutine(0, delegate
		{
			foreach (Transform shockWave in _ShockWaveTraList)
			{
				shockWave.gameObject.SetActive(value: false);
			}
			base.gameObject.SetActive(value: false);
		});
	}
}
