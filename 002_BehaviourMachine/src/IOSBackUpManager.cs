/*
 * Constructing it runs NoBackUpPath, which passes the app data path and the persistent data path
 * to SetNoBackUpPath; that method returns early when the given directory does not exist.
 */
using System.IO;

public class IOSBackUpManager
{
	public IOSBackUpManager()
	{
		NoBackUpPath();
	}
	
	//--------------------
	// 初期化
	//--------------------
	/// <summary>
	/// バックアップ除外設定を行います
	/// 
	/// </summary>
	public void NoBackUpPath()
	{
		//---バックアップを除外するフォルダを設定
		SetNoBackUpPath(UnityEngine.Application.dataPath);
		SetNoBackUpPath(UnityEngine.Application.persistentDataPath);
	}
	//--------------------
	/// <summary>
	/// アプリからはバックアップさせないようにする
	/// 
	/// </summary>
	/// <param name="path">Path.</param>
	public void SetNoBackUpPath(string path)
	{
		if (!Directory.Exists(path) ) {
			return;
		}
		
	}
	//--------------------
}
