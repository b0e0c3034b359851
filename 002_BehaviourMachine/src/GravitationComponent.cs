/*
 * Pulls this object toward a target along x, y or both by a fixed speed each frame, splitting long
 * frames into capped slices. When _destroyTime is positive, the component removes itself after
 * that delay.
 */
using UnityEngine;
using System.Collections;

public class GravitationComponent : MonoBehaviour
{
	public GameObject _target;
    [HideInInspector]
	public bool _forceX;
    [HideInInspector]
	public bool _forceY;
    [HideInInspector]
	public float _speed = 1;
	public float _destroyTime;
	public float _FrameTimeAvarage = 0.016f;

	void OnEnable()
	{
		if (_destroyTime > 0)
		{
			StartCoroutine(DestroyCoroutine());
		}
	}

    void Update()
    {
		if ( _target == null)
			return;
		
		float t = Time.deltaTime;
		// Slices are at most _FrameTimeAvarage long. A deltaTime of 0.04 with 0.016 runs steps of
		// 0.016, 0.016 and 0.008.
		while(t > 0)
		{
			float d;
			if(t - _FrameTimeAvarage > 0 )
			{
				d = _FrameTimeAvarage;
			}else
			{
				d = t;
			}
			t -= _FrameTimeAvarage;
			float s = _speed * d;
			
			if (_forceX)
			{
				float baseLength = 0.5f;
				float dis = (transform.position.x) - _target.transform.position.x;
				if (dis > baseLength + s)
				{
					transform.position -= new Vector3(s, 0, 0);
				}
				else if (dis < baseLength + s)
				{
					transform.position += new Vector3(s, 0, 0);
				}
			}
			
			if (_forceY)
			{
				float baseLength = 0.5f;
				float dis = (transform.position.y) - _target.transform.position.y;
				if (dis > baseLength + s)
				{
					transform.position -= new Vector3(0, s, 0);
				}
				else if (dis < baseLength + s)
				{
					transform.position += new Vector3(0, s, 0);
				}
			}
		}
    }

	IEnumerator DestroyCoroutine()
	{
		yield return new WaitForSeconds(_destroyTime);
		// Destroy(this) removes only this component, not its GameObject.
		Destroy(this);
	}
}
