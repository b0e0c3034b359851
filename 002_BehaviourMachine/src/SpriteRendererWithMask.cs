/*
 * Feeds the base sprite texture and the mask texture to a SpriteRenderer through a
 * MaterialPropertyBlock, with a shared masked material. It runs at play-time Awake, or from the
 * inspector by ticking _ApplyToImage, which runs once from OnValidate and then resets itself like
 * a button.
 */
using UnityEngine;

/// <summary>
/// maskを使用するSpriteRenderer
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteRendererWithMask : MonoBehaviour
{
	private const string MASKED_MAT_PATH = "LocalData/Shader/SpriteRendererWithMask";

	public Sprite _Base;
	public Sprite _Mask;

	[SerializeField] Material _MaskedMaterial; //シェーダーはSpriteRendererWithMaaskを使用しておいてください。
	[SerializeField] bool _ApplyToImage;
	[SerializeField] bool _TextureStack;

	SpriteRenderer spr;

	void Awake()
	{
		if(Application.isPlaying){
			SetSprites();
		}
	}

	void OnValidate()
	{
		if(_ApplyToImage){
			SetSprites();
			_ApplyToImage = false;
		}
	}

	public void SetSprites()
	{
		spr = gameObject.GetComponent<SpriteRenderer>();
		MaterialPropertyBlock mpb = new MaterialPropertyBlock();
		
		if(_Base != null)
		{
			spr.sprite = _Base;
			mpb.SetTexture("_MainTex", _Base.texture);
		}
		if(_Mask != null){
			mpb.SetTexture("_MaskTex", _Mask.texture);
		}

		if(_MaskedMaterial == null){
			_MaskedMaterial = Resources.Load<Material>(MASKED_MAT_PATH);
		}
		// The material is shared, so the textures for each renderer go into the property block,
		// letting renderers that share it show different sprites.
		spr.sharedMaterial = _MaskedMaterial;
		
		if(_TextureStack){
			// Textures are registered in StaticHolder by name, and one whose name is already
			// present is skipped.
			if(_Base != null && !StaticHolder<Texture>.instance.Contains(_Base.texture.name)){
				StaticHolder<Texture>.instance.Add(_Base.texture);
			}
			if(_Mask != null && !StaticHolder<Texture>.instance.Contains(_Mask.texture.name))
			{
				StaticHolder<Texture>.instance.Add(_Mask.texture);
			}
		}
		
		spr.SetPropertyBlock(mpb);	
	}
}
