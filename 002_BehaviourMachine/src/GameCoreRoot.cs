/*
 * Persistent root object for the game core. In play mode it survives scene loads, adds the
 * exception callback component, keeps the screen awake, fixes the frame rate and, in development
 * builds, shows a version label. In edit mode it renames itself, stays at the origin, and is kept
 * unparented at unit scale. On quit it leaves any network room, disconnects and closes the web
 * view.
 */
using UnityEngine;

public class GameCoreRoot : SingletonExecInEditNoUpdate<GameCoreRoot>
{
	#region	const
	
	public static readonly int FRAME_RATE = 60;
	
	#endregion
	
	#region	Life Cycle
	
	protected override void AwakeEdit()
	{
		name = "GameCoreRoot";
		
		this.transform.position = Vector3.zero;
	}
	
	protected override void AwakeRun()
	{
		base.AwakeRun();

		GameObject.DontDestroyOnLoad(gameObject);
		
		gameObject.AddComponent<RegisterExceptionCallback>();
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//---フレームレート領域固定
		Application.targetFrameRate = FRAME_RATE;

		// 開発ビルドならバージョンラベルをつける
		if (BuildEnvironment.isDevelopBuild) {
			this.CreateVersionLabel();
		}
	}
	
	protected override void StartRun()
	{
		base.StartRun();
	}
	
	/// <summary>
	/// バージョンラベルを作る
	/// </summary>
	/// <returns>The version label.</returns>
	GUIText CreateVersionLabel()
	{
		GameObject obj = new GameObject("_version");
		obj.transform.parent = this.transform;
		
		GUIText text = obj.AddComponent<GUIText>();
		text.alignment = TextAlignment.Left;
		text.anchor = TextAnchor.LowerLeft;
		
		// The label text comes from the revision text asset in Resources and is anchored to the
		// lower-left of the screen.
		TextAsset resource = (TextAsset)GameObject.Instantiate(Resources.Load("revision"));
		text.text = resource.text;
		return text;
	}
	
	protected override void LateUpdateEdit()
	{
		// Runs on every edit-mode late update, so any reparenting or rescaling made in the editor
		// is undone.
		this.transform.parent = null;
		
		this.transform.localScale = Vector3.one;
	}
	
	protected override void OnDestroyRun()
	{
		base.OnDestroyRun();
	}
	
	protected override void OnApplicationQuitRun()
	{
		DebFunc.Log();
		
		if (PhotonNetwork.inRoom) {
			PhotonNetwork.LeaveRoom();
		}
		
		PhotonNetwork.Disconnect();

		// WebView閉じる
		SingletonMonoBehaviour<WebView>.instance.Close();
	}
	
	#endregion

	// フッター表記
	public static string ios_ver_in_review;
	public static string android_ver_in_review;
	
	/// <summary>
	/// プレイヤーの矢印を表示したり非表示にしたりする
	/// </summary>
	/// <param name="b">If set to <c>true</c> b.</param>
	public static void SetArrow(bool b)
	{
		// Does nothing when no root exists yet.
		if (SingletonExecInEditNoUpdate<GameCoreRoot>.instance != null) {
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance._PlayerArrow.SetActive(b);
		}
	}

	public GameObject _PlayerArrow;
}
