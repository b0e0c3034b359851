/*
 * When enabled, fills an empty UITexture with a background texture that TownUIManager looks up by
 * name.
 */
using UnityEngine;

public class texture_auto_set : MonoBehaviour 
{
	public 	UITexture	texture;
	public	string		textureName;

	//初期化ここから
	
	public	void OnEnable()
	{
		// UITextureを自動取得
		if(texture == null){
			texture = gameObject.GetComponent<UITexture>();
		}
		// Only an empty texture is filled, so a texture set in the inspector stays.
		if(texture != null && texture.mainTexture == null){
			texture.mainTexture = TownUIManager.GetBackGroundTexture(textureName);
		}
	}
	//初期化ここまで
}
