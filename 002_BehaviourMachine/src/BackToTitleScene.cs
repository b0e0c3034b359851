/*
 * Destroys the GameCoreRoot singleton's object at once on wake, then loads TitleScene.
 */
using UnityEngine;

// デバッグビルド時、 ひと通り開発時のシーンを通った後だとタイトルシーンに戻らなかったので緊急対応
public class BackToTitleScene : MonoBehaviour {
	void Awake () {
		DestroyImmediate(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject);
		Application.LoadLevel("TitleScene");
	}
}
