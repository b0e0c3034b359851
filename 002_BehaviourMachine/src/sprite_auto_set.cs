/*
 * When enabled, fills an empty SpriteRenderer with a sprite loaded from ResourceManager by
 * category and name.
 */
using UnityEngine;

public class sprite_auto_set : MonoBehaviour {
    public SpriteRenderer spriteRenderer;

    public string category;
    public string dataName;

	//初期化ここから

	public void OnEnable(){
        if (spriteRenderer == null) spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        // An assigned sprite is kept, so loading happens only while the renderer has none. If the
        // load yields null, the next enable tries again.
        if (spriteRenderer != null && spriteRenderer.sprite == null) {
            Sprite sp = (Sprite)SingletonMonoBehaviour<ResourceManager>.instance.getResource(category, dataName, false, typeof(Sprite));
            spriteRenderer.sprite = sp;
        }
	}

	//初期化ここまで
}
