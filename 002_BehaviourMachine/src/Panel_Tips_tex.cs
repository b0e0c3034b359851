/*
 * Each time it is enabled, it sets one random tip texture from the "prefab_nowload" bundle
 * category. The extra slot shows the Rengeki1 image first and, after _TransitionTime, a random
 * Rengeki2 image. Disabling clears the texture.
 */
using UnityEngine;
using System;

public class Panel_Tips_tex : LordaVik
{
	public UITexture	_Texture;
	
	public string[]	_TipsImages;
	public string		_Rengeki1Image;
	public string[]	_Rengeki2Images;
	public float		_TransitionTime;
	
	private string _bundleCategory = "prefab_nowload";

	void OnEnable()
	{
		// With 4 images the value is taken % 5, and index 4 selects the Rengeki sequence.
		var index = UnityEngine.Random.Range(0, 99) % (_TipsImages.Length + 1);
		if(index == _TipsImages.Length)
		{
			_Texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.instance.getResource<Texture2D>(_bundleCategory, _Rengeki1Image, false);
			this.WaitThenCallbackRoutine(_TransitionTime, () => {
				index = UnityEngine.Random.Range(0, 99) % _Rengeki2Images.Length;
				_Texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.instance.getResource<Texture2D>(_bundleCategory, _Rengeki2Images[index], false);
			});
		}
		else
		{
			_Texture.mainTexture = SingletonMonoBehaviour<ResourceManager>.instance.getResource<Texture2D>(_bundleCategory, _TipsImages[index], false);
		}
	}
	
	void	OnDisable()
	{
		_Texture.mainTexture	= null;
	}
}
