/*
 * Pushes this object away from _target along x each frame while _forceX is set, and can remove
 * itself after _destroyTime seconds.
 */
using UnityEngine;
using System.Collections;

public class RepulsionComponent : MonoBehaviour  {

	/// <summary>
	/// The target.
	/// </summary>
	public GameObject _target;

	/// <summary>
	/// X連動.
	/// </summary>
	[HideInInspector]
	public bool _forceX = false;

	/// <summary>
	/// Y連動.
	/// </summary>
	[HideInInspector]
	public bool _forceY = false;
	
	public float _destroyTime = 0.0f;

	[HideInInspector]
	public float _speed = 1.0f;
	public float _FrameTimeAvarage	= 0.016f;

	void OnEnable() {
		if(_destroyTime > 0.0f)
			StartCoroutine(DestroyCoroutine());
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		if (_target == null) 
			return;

		float fGab;
		// The frame's deltaTime is split into steps no longer than _FrameTimeAvarage, and
		// direction is rechecked each step; 0.04 s with 0.016 runs steps of 0.016, 0.016 and
		// 0.008.
		float fLastGab = Time.deltaTime;
		while(fLastGab > 0.0f) {
			if(fLastGab - _FrameTimeAvarage > 0) {
				fGab = _FrameTimeAvarage;
			} else {
				fGab = fLastGab;
			}
			fLastGab -= _FrameTimeAvarage;
			if(_forceX) {
				float x = (transform.position.x - _target.transform.position.x);
				if(x > 0) {
					transform.position += new Vector3(_speed * fGab , 0, 0);
				} else {
					transform.position -= new Vector3(_speed * fGab, 0, 0);
				}
			}
		}
	}
	
	/// <summary>
	/// Destroies the coroutine.
	/// </summary>
	/// <returns>The coroutine.</returns>
	IEnumerator DestroyCoroutine() {
		yield return new WaitForSeconds(_destroyTime);
		// Destroys only this component, not its GameObject; the timer starts again on each enable.
		Destroy(this);
	}
}
