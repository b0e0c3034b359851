/*
 * Caches child particle systems once at Awake, then clears and rewinds each one on every enable so
 * the effect restarts from the beginning.
 */
using UnityEngine;

public class ParticleControl : MonoBehaviour {

	ParticleSystem[] _ParticleSystemArr;

	void Awake()
	{
		_ParticleSystemArr	= GetComponentsInChildren<ParticleSystem>();
	}

	void OnEnable()
	{
		for( int i=0 ; i < _ParticleSystemArr.Length ; ++ i )
		{
			_ParticleSystemArr[i].Clear();
			_ParticleSystemArr[i].time = 0.0f;
		}
	}
}
