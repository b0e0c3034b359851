/*
 * On Awake, fills an empty SpriteRenderer sprite from the asset bundle category if it exists,
 * otherwise from Resources. It throws if neither source is available.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteRendererPostLoader : LordaVik
{
	public string _ResourcePath;

	public string _Category;
	public string _BundlePath;

	private SpriteRenderer _sp;

	void Awake()
	{
		if(_sp == null)
			_sp = GetComponent<SpriteRenderer>();

		if(_sp.sprite != null)
			return;

		if(ResourceManager.instance.HasBundleData(_Category))
		{
			// The bundle takes priority over _ResourcePath, and the sprite is set only when the
			// callback runs.
			ResourceManager.instance.getResourceAsync<Sprite>(_Category,
				_BundlePath,
				(Sprite res) => { _sp.sprite = res; },
				false
			);

			return;
		}

		if(!String.IsNullOrEmpty(_ResourcePath))
		{
			_sp.sprite = Resources.Load<Sprite>(_ResourcePath);
			return;
		}


		throw new UnityException("it couldnt load texture from AssetBundle and Resources.");
	}
}
