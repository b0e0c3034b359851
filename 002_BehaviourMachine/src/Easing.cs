using UnityEngine;

/// <summary>
/// Eases a value from 0 to a total over a time. Update advances the clock and returns how much the
/// eased value grew since the previous Update, so callers add it to what they move; the steps sum
/// to the total.
/// </summary>
public class Easing
{
	public enum EasingType
	{
		linear,
		easeInSine,
		easeOutSine,
	}

	private EasingType _type;
	private float _time;
	private float _value;
	private bool _useTimeScale;
	private float _elapsed;
	private float _current;
	private bool _finished;

	/// <summary>
	/// useTimeScale false runs the curve on unscaled time, so it goes on while the game is paused
	/// or slowed.
	/// </summary>
	public static Easing create(EasingType type, float time, float value, bool useTimeScale = true)
	{
		Easing easing = new Easing();
		easing._type = type;
		easing._time = time;
		easing._value = value;
		easing._useTimeScale = useTimeScale;
		return easing;
	}

	public float Update()
	{
		if (_finished)
		{
			return 0f;
		}
		_elapsed += _useTimeScale ? Time.deltaTime : Time.unscaledDeltaTime;
		// A time of 0 or less completes on the first Update.
		float t = _time > 0f ? Mathf.Clamp01(_elapsed / _time) : 1f;
		float next = _value * Evaluate(_type, t);
		float delta = next - _current;
		_current = next;
		_finished = t >= 1f;
		return delta;
	}

	public bool IsRunning()
	{
		return !_finished;
	}

	public static float Evaluate(EasingType type, float t)
	{
		switch (type)
		{
			case EasingType.easeInSine:
				return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case EasingType.easeOutSine:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			default:
				return t;
		}
	}
}
