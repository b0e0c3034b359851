using UnityEngine;

/**
 Object名：DebugLogFromPlugin
 役割：Pluginからのデバッグ文字を受け取る
 登場シーン：
    タイトル
*/
public class DebugLogFromPlugin : MonoBehaviour {

	/// <summary>
	/// iosプラグインからのハンドルメソッド
	/// </summary>
	public void DebugLogFromIOS( string message ){
	}



}
