/*
 * Loads a downloaded image into an NGUI UITexture through ResourceManager. SetImagePath stores the
 * file name and clears the loaded flag. LoadStart or LoadStartAndGetTexture then requests the
 * image and sets it on the texture when the result is not null. The flag makes further load calls
 * do nothing until a new path is set.
 */
using UnityEngine;

/// <summary>
/// logoとユーザーアイコン表示用
/// </summary>
public class DownloadImage : MonoBehaviour 
{
	public string fileName = string.Empty;
	public UITexture texture;
	public Vector2 textureSize = new Vector2(100, 100);
	private bool isLoadComplete = false;
	private static System.Collections.Generic.List<UITexture> DownloadTextrueStack;

	public bool cancel = false;

	void Awake()
	{
		// When no UITexture was assigned in the inspector, this falls back to one on the same
		// GameObject.
		if(texture == null)
		{
			texture = gameObject.GetComponent<UITexture>();
		}
	}

	public virtual string GetServerDirectory()
	{
		return "img/";
	}

    public void SetImagePath(string filepath)
    {
		isLoadComplete = false;
		fileName = filepath;
	}

	public void LoadStart(System.Action onFinish = null)
	{ 
		if (!isLoadComplete && fileName != string.Empty)
		{
			SingletonMonoBehaviour<ResourceManager>.instance.DownloadImageStart(this, (result) =>
			{
				if (result != null)
				{
					// The old texture is destroyed and unused assets are unloaded before the new
					// one is assigned, so each replaced image is released.
					if (texture.mainTexture)
					{
						DestroyImmediate(texture.mainTexture, true);
						texture.mainTexture = null;
						Resources.UnloadUnusedAssets();
					}
					texture.mainTexture = result;
				}
				
				// The flag is set and the callback runs even when the download returned null.
				isLoadComplete = true;
				if (onFinish != null)
					onFinish();
			});
		}
	}

	public void LoadStartAndGetTexture(System.Action<Texture> onFinish = null)
	{
		if (!isLoadComplete && fileName != string.Empty && texture != null)
		{
			texture.mainTexture = null;
			SingletonMonoBehaviour<ResourceManager>.instance.DownloadImageStartNoVirsionText(this, (result) =>
			{
				if (result != null)
				{
					texture.mainTexture = result;
				}
				
				isLoadComplete = true;
				if (onFinish != null)
					onFinish(result);
			});
		}
	}
}
