/*
 * A timing ring that can only shrink and is reachable through a static instance. Reset raises the
 * value so the next SetRingValue is accepted, and ParticlePop restarts a particle object at a
 * given position.
 */
using UnityEngine;

public class parts_Rengeki_TimingCircle : UIParts2
{
	public static parts_Rengeki_TimingCircle instance;

	protected UISprite _ring;
	protected UISprite _area;
	protected float _value;

	public GameObject _particle;

	protected override void AwakeRun ()
	{
		base.AwakeRun ();
		_ring = _UISpriteDic ["spr_TimingCircle"];
		_area = _UISpriteDic ["spr_TimingArea"];
		instance = this;
	}

	public void Reset(bool particlePop = false)
	{
		// 99 is above any normal value, so the next SetRingValue call always passes its check.
		_value = 99f;
		if (particlePop && _particle.gameObject.activeSelf ) 
		{
			ParticlePop(Vector3.zero);
		}
	}

	public void ParticlePop(Vector3 position)
	{
		if (_particle != null)
		{
			_particle.gameObject.SetActive(false);
			// Deactivating and then reactivating after 0.01s restarts the particle; the wait runs
			// on the GameCoreRoot instance, not on this panel.
			CoroutineExtensions.WaitThenCallbackRoutine(SingletonExecInEditNoUpdate<GameCoreRoot>.instance, 0.01f ,()=>{
				_particle.transform.position = position;
				_particle.gameObject.SetActive(true);
			});
		}
	}

	protected override void OnDestroyRun ()
	{
		base.OnDestroyRun ();
		if (instance == this) 
		{
			instance = null;
		}
	}

	public void SetRingValue(float value)
	{
        // Larger values are ignored, so the ring only shrinks; negative values are clamped to 0.
        if(_value < value) return;
        if(value < 0f) value = 0f;
        _value = value;
		// Scale = 0.4 + 0.6·value, e.g. 1 gives 1.0, 0.5 gives 0.7 and 0 gives 0.4.
		_ring.transform.localScale = new Vector3(value * 0.6f + 0.4f, value * 0.6f + 0.4f, 1f);
	}
}
