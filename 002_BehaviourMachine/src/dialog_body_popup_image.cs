/*
 * Shows a texture resource in a popup at its own pixel size and wires the close button; any other
 * type does nothing.
 */
using UnityEngine;

public class dialog_body_popup_image : UIParts2
{
	public void SetBody(System.Type type, string category, string path, System.Action OnClose) {
		if (type == typeof(Texture)) {
			var texture = (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource(category, path);
			if (texture != null) {
				_UITextureDic["image_texture"].mainTexture = texture;
				_UITextureDic["image_texture"].width = texture.width;
				_UITextureDic["image_texture"].height = texture.height;
			}
			_UIButtonDic["close"].SetOnClick(OnClose);
		}
	}
}
