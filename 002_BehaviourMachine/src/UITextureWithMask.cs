using UnityEngine;

/// <summary>
/// A UITexture drawn through a mask texture (the equipment icons): the icon is the main texture
/// and the mask cuts its shape.
/// </summary>
public class UITextureWithMask : UITexture
{
	public Texture maskTexture;

	public void SetTexture(Texture texture, Texture mask)
	{
		mainTexture = texture;
		maskTexture = mask;
		MarkAsChanged();
	}
}
