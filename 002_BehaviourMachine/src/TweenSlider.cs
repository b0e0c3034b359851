using UnityEngine;

/// <summary>
/// Tweens the value of the UISlider (or progress bar) on the object, as the NGUI tweens do for
/// position, scale, alpha and colour.
/// </summary>
public class TweenSlider : UITweener
{
	public float from = 0f;
	public float to = 1f;

	UIProgressBar mSlider;

	UIProgressBar slider
	{
		get
		{
			if (mSlider == null)
			{
				mSlider = GetComponent<UIProgressBar>();
				if (mSlider == null) mSlider = GetComponentInChildren<UIProgressBar>();
			}
			return mSlider;
		}
	}

	public float value
	{
		get { return slider != null ? slider.value : 0f; }
		set { if (slider != null) slider.value = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

	/// <summary>
	/// Gets or adds the tween on the object and moves the slider from its current value to the
	/// given one over the duration.
	/// </summary>
	public static TweenSlider Begin(GameObject go, float duration, float value)
	{
		TweenSlider comp = Begin<TweenSlider>(go, duration);
		comp.from = comp.value;
		comp.to = value;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
