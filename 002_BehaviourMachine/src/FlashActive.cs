/*
 * While enabled, toggles _atkCol on and off every _IntervalTime seconds, starting at once; OnHit
 * deactivates the given object and starts the WaitActive coroutine by name.
 */
using UnityEngine;
using System.Collections;

public class FlashActive : MonoBehaviour
{
	public GameObject _atkCol;
	public float _IntervalTime = 1.0f;

	private GameObject _target;

	public void OnHit(GameObject target)
	{
		_target = target;
		if (_target != null)
		{
			_target.SetActive(false);
			StartCoroutine("WaitActive");
		}
	}

	void OnEnable()
	{
		StartCoroutine(ChangeActive());
	}

	IEnumerator ChangeActive()
	{
		while (true)
		{
			_atkCol.SetActive(!_atkCol.activeSelf);
			yield return new WaitForSeconds(_IntervalTime);
		}
	}
}
