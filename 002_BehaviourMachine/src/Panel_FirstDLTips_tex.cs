/*
 * Cycles tip images on a texture forever. It fades the current image out over 0.5 seconds, swaps
 * in the next one, fades it in, then waits _tipsTransitionTime.
 */
using UnityEngine;
using System.Collections;

public class Panel_FirstDLTips_tex : LordaVik
{
	public UITexture _Texture;
	public Texture2D[] _TipsImages;
	public float _tipsTransitionTime;

	float _tipsWidgetFadeTime = 0.5f;

	void Start()
	{
		StartCoroutine(StartTipsTransition());
	}

	IEnumerator StartTipsTransition()
	{
		int index = 0;

		while(true)
		{
			if(_Texture.mainTexture != null)
			{
				LeanTween.value(gameObject, (float v) => {
					_Texture.alpha = v;
				}, 1f, 0f, _tipsWidgetFadeTime);

				yield return new WaitForSeconds(_tipsWidgetFadeTime);
			}

			_Texture.mainTexture = _TipsImages[index++];

			// Wraps the index, so with three images the order is 0, 1, 2, 0 and so on.
			if(index >= _TipsImages.Length)
			{
				index = 0;
			}

			_Texture.alpha = 0f;
			LeanTween.value(gameObject, (float v) => {
				_Texture.alpha = v;
			}, 0f, 1f, _tipsWidgetFadeTime);

			// The fade-in runs during this wait, so each tip stays up for _tipsTransitionTime plus
			// the 0.5-second fade-out.
			yield return new WaitForSeconds(_tipsTransitionTime);
		}
	}
}
