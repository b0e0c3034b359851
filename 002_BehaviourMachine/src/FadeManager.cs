/*
 * Fades the screen to and from black by tweening the colour of a GUITexture on a serialized
 * GUILayer, with a static instance and static helpers FadeBlack and SetBlack as entry points. It
 * works with Panel_NowLoading_Anime_Black: a loading fade-out shows that panel and then fades the
 * overlay back to clear before its callbacks run, and an ordinary fade-in while the panel is
 * active first fades out, hides the panel, then fades in. A request whose target alpha equals the
 * last recorded _ColorTarget skips the tween and only fires callbacks. UnloadUnusedAssets unloads
 * assets and forces a garbage collection, at once or after a delay.
 */
using System;
using System.Collections;
using UnityEngine;

public class FadeManager : LordaVik
{
	public enum Step
	{
		Ready,
		FadeOut,
		FadeIn
	}

	/// <summary>
	/// FadeBlack discards its aTime argument and always uses this value.
	/// </summary>
	public const float FadeTime = 0.25f;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this object; the static
	/// helpers return early while it is null.
	/// </summary>
	public static FadeManager instance;

	[SerializeField]
	private Texture2D _Texture;

	[SerializeField]
	private GUILayer _GUILayer;

	private GUITexture _GUITexture;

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
		instance = this;
		// Replaces the serialized texture with one black pixel; visibility comes from
		// _GUITexture.color alpha, which starts clear.
		_Texture = new Texture2D(1, 1);
		_Texture.SetPixel(0, 0, Color.black);
		_Texture.Apply();
		_ColorStart = Color.clear;
		_ColorTarget = Color.clear;
		_GUITexture = _GUILayer.GetComponent<GUITexture>();
		_GUITexture.texture = _Texture;
		_GUITexture.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
		_GUITexture.color = Color.clear;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private IEnumerator FadeRoutine(Step step, float aTime, Color aColorTarget, bool isLoading, bool halfAlpha)
	{
		// StartCoroutine runs to the first yield at once: without this one, a routine that skips the tween would clear
		// _fadeOutRoutine/_fadeInRoutine before FadeOut/FadeIn store it, and no later fade would start.
		yield return null;
		while (_step != Step.Ready)
		{
			yield return null;
		}
		// _ColorTarget keeps the last target reached or set by SetBlack, so for example a fade-out
		// while the screen is already black compares alpha 1 with 1 and skips the tween.
		if (_ColorTarget.a == aColorTarget.a || (isLoading && step == Step.FadeOut && Panel_NowLoading_Anime_Black.isActive))
		{
			// Loading fade-out with the screen already black: the panel is shown, then this
			// overlay fades in with isLoading true, and only when that ends do the fade-out
			// callbacks run.
			if (isLoading && step == Step.FadeOut && !Panel_NowLoading_Anime_Black.isActive)
			{
				Panel_NowLoading_Anime_Black.SetFadeOut(delegate
				{
					this.FadeIn(aTime, delegate
					{
						if (_OnFadeOutEnd != null)
						{
							_OnFadeOutEnd();
							_OnFadeOutEnd = null;
						}
					}, isLoading, false);
				});
				_fadeOutRoutine = null;
				_step = Step.Ready;
				yield break;
			}
			// A fade-in already reached ends as a fade-in: its own callbacks, its routine cleared (else no later fade-in starts).
			if (step == Step.FadeIn)
			{
				if (this._OnFadeInEnd != null)
				{
					this._OnFadeInEnd();
					this._OnFadeInEnd = null;
				}
				_fadeInRoutine = null;
			}
			else if (this._OnFadeOutEnd != null)
			{
				this._OnFadeOutEnd();
				this._OnFadeOutEnd = null;
			}
			_fadeOutRoutine = null;
			_step = Step.Ready;
			yield break;
		}
		_ColorStart = _GUITexture.color;
		_ColorCur = _ColorStart;
		_ColorTarget = aColorTarget;
		_fading = true;
		_step = step;
		// Every fade that tweens sets the blocker; only a completed fade-in releases it.
		SingletonExecInEdit<UiManager>.instance.SetBlocker(true, false);
		LeanTween.value(base.gameObject, delegate(float rate)
		{
			_ColorCur = Color.Lerp(_ColorStart, _ColorTarget, rate);
			_GUITexture.color = _ColorCur;
		}, 0f, halfAlpha ? 0.35f : 1f, aTime).setOnComplete((System.Action)delegate
		{
			if (halfAlpha)
			{
				// A half fade stops short of its target: record the alpha reached, so a later full fade is not skipped.
				_ColorTarget = _ColorCur;
			}
			if (_step == Step.FadeOut)
			{
				// The FadeIn below starts while _step is still FadeOut, so its routine waits until
				// the line setting Ready further down; the fade-out callbacks then run 0.1 s after
				// that 0.5 s fade-in ends.
				if (isLoading)
				{
					Panel_NowLoading_Anime_Black.SetFadeOut(delegate
					{
						this.FadeIn(0.5f, delegate
						{
							CoroutineExtensions.WaitThenCallbackRoutine(this, 0.1f, delegate
							{
								if (_OnFadeOutEnd != null)
								{
									_OnFadeOutEnd();
									_OnFadeOutEnd = null;
								}
							});
						}, isLoading, false);
					});
				}
				else if (this._OnFadeOutEnd != null)
				{
					this._OnFadeOutEnd();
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
				SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);
			}
			_fading = false;
		});
	}

	public void FadeClear()
	{
		_GUITexture.color = Color.clear;
		_OnFadeOutEnd = null;
		_OnFadeInEnd = null;
		_fadeOutRoutine = null;
		_fadeInRoutine = null;
		_fading = false;
		_step = Step.Ready;
	}

	private void OnApplicationQuit()
	{
		UnityEngine.Object.Destroy(_Texture);
	}

	public static void FadeBlack(bool visible, float aTime, System.Action aOnFadeEnd = null, bool isLoading = false, bool halfAlpha = false)
	{
		aTime = FadeTime;
		if (instance == null)
		{
			return;
		}
		if (visible)
		{
			instance.FadeOut(aTime, aOnFadeEnd, isLoading, halfAlpha);
		}
		else
		{
			// Fade-ins from here always pass isLoading false, so FadeIn checks for the loading
			// panel first.
			instance.FadeIn(aTime, aOnFadeEnd, isLoading: false, halfAlpha: halfAlpha);
		}
	}

	public static void SetBlack(bool visible)
	{
		if (instance == null)
		{
			return;
		}
		if (visible)
		{
			instance._ColorCur = Color.black;
		}
		else
		{
			instance._ColorCur = Color.clear;
			Panel_NowLoading_Anime_Black.SetFadeIn(delegate
			{
			}, 0f);
		}
		// Updating _ColorTarget too keeps FadeRoutine's same-alpha skip test in step with the
		// jump.
		instance._ColorTarget = instance._ColorCur;
		instance._GUITexture.color = instance._ColorCur;
	}

	public void FadeOut(float aTime, System.Action aOnFadeEnd = null, bool isLoading = false, bool halfAlpha = false)
	{
		if (aOnFadeEnd != null)
		{
			this._OnFadeOutEnd += aOnFadeEnd;
		}
		if (_fadeOutRoutine == null)
		{
			_fadeOutRoutine = StartCoroutine(FadeRoutine(Step.FadeOut, aTime, Color.black, isLoading, halfAlpha));
		}
	}

	public void FadeIn(float aTime, System.Action aOnFadeEnd = null, bool isLoading = false, bool halfAlpha = false)
	{
		// Fades out first (non-loading), then hides the panel, and only in the panel's callback
		// queues aOnFadeEnd and starts the fade-in.
		if (!isLoading && Panel_NowLoading_Anime_Black.isActive)
		{
			FadeOut(aTime, delegate
			{
				Panel_NowLoading_Anime_Black.SetFadeIn(delegate
				{
					if (aOnFadeEnd != null)
					{
						_OnFadeInEnd += aOnFadeEnd;
					}
					if (_fadeInRoutine == null)
					{
						_fadeInRoutine = StartCoroutine(FadeRoutine(Step.FadeIn, aTime, Color.clear, false, halfAlpha));
					}
				}, 0f);
			}, false, false);
			return;
		}
		if (aOnFadeEnd != null)
		{
			this._OnFadeInEnd += aOnFadeEnd;
		}
		if (_fadeInRoutine == null)
		{
			_fadeInRoutine = StartCoroutine(FadeRoutine(Step.FadeIn, aTime, Color.clear, isLoading, halfAlpha));
		}
	}

	public bool isActive()
	{
		return _fading;
	}

	public void UnloadUnusedAssets(float wait = -1f)
	{
		// A wait of zero or more defers the cleanup by that many seconds; the default -1 runs it
		// at once.
		if (wait >= 0f)
		{
			CoroutineExtensions.WaitThenCallbackRoutine(this, wait, delegate
			{
				Resources.UnloadUnusedAssets();
				// Finalizers are awaited before Collect, after the unload request.
				GC.WaitForPendingFinalizers();
				GC.Collect();
			});
			return;
		}
		Resources.UnloadUnusedAssets();
		GC.WaitForPendingFinalizers();
		GC.Collect();
	}
}
