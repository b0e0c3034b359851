/*
 * Fills a UITexture with the image named by fileName. A copy cached under the persistent data path
 * is used when present; otherwise the image is downloaded from the image server and saved there.
 * Subclasses can override both directories. A failed request logs an error and leaves the texture
 * unchanged.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class PlayerDownloadIcon : MonoBehaviour 
{
	public string fileName = string.Empty;
	public UITexture texture;

	private bool isLoadComplete;

	void Start()
	{
		if (texture == null)  texture = this.gameObject.GetComponent<UITexture>();
	}

	void OnEnable()
	{
	}

	public virtual string GetLocalDirectory ()
	{
		return "/";
	}

	public virtual string GetServerDirectory ()
	{
		return "img/";
	}




	IEnumerator LoadImage ()
	{
		// With the default "/" the cache path is persistentDataPath followed by "/" and fileName.
		string save_dir = Application.persistentDataPath + GetLocalDirectory ();
		string save_path = save_dir + fileName;	

		if (File.Exists (save_path)) {
			WWW www = new WWW ("file://" + save_path);
			using (www) {
				yield return www;
				if (!string.IsNullOrEmpty (www.error)) {
					Debug.LogError ("PlayerDownloadIcon Cache: Error:" + fileName);
					yield break;
				}
				// The 100 by 100 size is only a placeholder; LoadImage resizes the texture to the
				// decoded image.
				Texture2D tex = new Texture2D (100, 100);
				tex.LoadImage (www.bytes);
				texture.mainTexture = tex;

				isLoadComplete = true;	
			}

		} else {
			// With the defaults the URL is imageUrl, then "img/", then fileName.
			string url = HttpClient.imageUrl + GetServerDirectory () + fileName;
			WWW www = new WWW (url);
			using (www) {
				yield return www;
				if (!string.IsNullOrEmpty (www.error)) {
					Debug.LogError ("PlayerDownloadIcon Url:" + url + " Error:" + www.error);
					yield break;
				}

				// save_dir ends in a separator, so GetDirectoryName yields the directory itself,
				// which is created before the write.
				Directory.CreateDirectory (Path.GetDirectoryName (save_dir));
				// An empty body sets no texture, writes no file and leaves isLoadComplete false.
				if (www.bytes.Length > 0) {
					Texture2D tex = new Texture2D (100, 100);
					tex.LoadImage (www.bytes);
					texture.mainTexture = tex;

					File.WriteAllBytes (save_path, www.bytes);
					isLoadComplete = true;	
				}
			}
		}
	}

	/// <summary>
	/// Reads the whole file in one call; the length is cast to int.
	/// </summary>
	private byte[] ReadPngFile(string path)
	{
		FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read);

		BinaryReader bin = new BinaryReader(stream);
		byte[] readBinary = bin.ReadBytes((int)bin.BaseStream.Length);

		bin.Close();

		return readBinary;
	}

	private Texture ReadTexture(string path,int width,int height)
	{
		//ロード
		byte[] readBinary = ReadPngFile (path);
		//つくる長さと幅を指定
		Texture2D texture = new Texture2D (width,height);
		//画像をぶち込む
		texture.LoadImage(readBinary);

		return texture;
	}
	
	void Update()
	{
		if (!isLoadComplete && fileName != string.Empty) 
		{
			isLoadComplete = true;	
		}
	}
}
