/*
 * On trigger entry, passes _target to the FlashActive on _flashObject via OnHit, only while
 * _target is active.
 */
using UnityEngine;

public class FlashActiveListener : MonoBehaviour
{
	public GameObject _target;
	public GameObject _flashObject;

	void OnTriggerEnter(Collider hit)
	{
		if (_target.activeSelf)
		{
			_flashObject.GetComponent<FlashActive>().SendMessage("OnHit", _target);
		}
	}
}
