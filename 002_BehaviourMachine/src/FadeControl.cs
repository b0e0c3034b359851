/*
 * Covers the whole screen with a one-pixel texture drawn in OnGUI and tweens that pixel between
 * clear and black with LeanTween, holding the UiManager blocker while a fade runs. FadeOut and
 * FadeIn queue a callback and start a FadeRoutine coroutine for their direction only when none is
 * pending. The routine waits until _step is Ready, tweens from the pixel's current colour, and its
 * completion handler fires and clears that direction's callbacks. The component stays enabled, and
 * so keeps drawing, from the start of a fade until a fade-in completes, and FadeClear resets all
 * of this state at once.
 */
using UnityEngine;

public class FadeControl : MonoBehaviour
{
	public enum Step
	{
		Ready,
		FadeOut,
		FadeIn
	}

	/// <summary>
	/// Single pixel stretched to the full screen by OnGUI; its colour, alpha included, is what the
	/// player sees over the GUI.
	/// </summary>
	private Texture2D _Texture;

	private Color _ColorStart;

	private Color _ColorTarget;

	public Color _ColorCur;

	public Step _step;

	private bool _fading;

	private Coroutine _fadeOutRoutine;

	private Coroutine _fadeInRoutine;

	private event System.Action _OnFadeOutEnd;

	private event System.Action _OnFadeInEnd;

	private void Awake()
	{
		_Texture = new Texture2D(1, 1);
		_Texture.SetPixel(0, 0, Color.clear);
		_Texture.Apply();
		_ColorStart = Color.clear;
		_ColorTarget = Color.clear;
		// Disabled so OnGUI draws nothing until FadeRoutine enables it.
		base.enabled = false;
	}

	private System.Collections.IEnumerator FadeRoutine(Step step, float aTime, Color aColorStart, Color aColorTarget, bool startBlockerFlag = true, bool endBlockerFlag = true)
	{
		// Serialises fades: a FadeIn requested during a fade-out waits here until the fade-out's
		// completion handler sets _step back to Ready.
		while (_step != Step.Ready)
		{
			yield return null;
		}
		// Starting from the shown pixel lets a fade continue from wherever the last one left the
		// screen.
		_ColorStart = _Texture.GetPixel(0, 0);
		_ColorCur = _ColorStart;
		_ColorTarget = aColorTarget;
		_fading = true;
		_step = step;
		base.enabled = true;
		if (startBlockerFlag)
		{
			SingletonExecInEdit<UiManager>.instance.SetBlocker(true, false);
		}
		// rate runs 0 to 1 over aTime seconds, and Apply uploads each new pixel colour.
		LeanTween.value(base.gameObject, delegate(float rate)
		{
			_ColorCur = Color.Lerp(_ColorStart, _ColorTarget, rate);
			_Texture.SetPixel(0, 0, _ColorCur);
			_Texture.Apply();
		}, 0f, 1f, aTime).setOnComplete((System.Action)delegate
		{
			// A finished fade-out leaves the component enabled and the blocker set, so the screen
			// stays black and input blocked until a fade-in completes.
			if (_step == Step.FadeOut)
			{
				if (this._OnFadeOutEnd != null)
				{
					this._OnFadeOutEnd();
					// Cleared after the call so each queued callback fires exactly once.
					this._OnFadeOutEnd = null;
				}
				_fadeOutRoutine = null;
				_step = Step.Ready;
			}
			if (_step == Step.FadeIn)
			{
				if (this._OnFadeInEnd != null)
				{
					this._OnFadeInEnd();
					this._OnFadeInEnd = null;
				}
				_fadeInRoutine = null;
				_step = Step.Ready;
				if (endBlockerFlag)
				{
					SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);
				}
				base.enabled = false;
			}
			_fading = false;
		});
	}

	/// <summary>
	/// Drops the queued callbacks and routine handles, so the next FadeOut or FadeIn starts a fresh
	/// routine.
	/// </summary>
	public void FadeClear()
	{
		_Texture.SetPixel(0, 0, Color.clear);
		_Texture.Apply();
		_OnFadeOutEnd = null;
		_OnFadeInEnd = null;
		_fadeOutRoutine = null;
		_fadeInRoutine = null;
		_fading = false;
		_step = Step.Ready;
		base.enabled = false;
	}

	private void OnGUI()
	{
		GUI.depth = 0;
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), _Texture);
	}

	private void OnApplicationQuit()
	{
		UnityEngine.Object.Destroy(_Texture);
	}

	public void FadeOut(float aTime, System.Action aOnFadeEnd = null, bool aStartBlockerFlag = true, bool aEndBlockerFlag = true)
	{
		if (aOnFadeEnd != null)
		{
			// Repeated calls during a pending fade-out add callbacks to the same event but start
			// no second routine.
			this._OnFadeOutEnd += aOnFadeEnd;
		}
		if (_fadeOutRoutine == null)
		{
			_fadeOutRoutine = StartCoroutine(FadeRoutine(Step.FadeOut, aTime, Color.clear, Color.black, aStartBlockerFlag, aEndBlockerFlag));
		}
	}

	public void FadeIn(float aTime, System.Action aOnFadeEnd = null, bool aStartBlockerFlag = true, bool aEndBlockerFlag = true)
	{
		if (aOnFadeEnd != null)
		{
			this._OnFadeInEnd += aOnFadeEnd;
		}
		if (_fadeInRoutine == null)
		{
			_fadeInRoutine = StartCoroutine(FadeRoutine(Step.FadeIn, aTime, Color.black, Color.clear, aStartBlockerFlag, aEndBlockerFlag));
		}
	}

	public bool isActive()
	{
		return _fading;
	}
}
