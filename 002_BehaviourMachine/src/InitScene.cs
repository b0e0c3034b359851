/*
 * Waits until the user data manager instance exists and its object is active, then allows
 * landscape-only auto-rotation and loads the title scene.
 */
using UnityEngine;

public class InitScene : MonoBehaviour {

	private void Start () {
		this.WaitThenCallbackRoutine(() => UserDataManager.instance != null && UserDataManager.instance.gameObject.activeSelf, () => {
			// 最低限の読込が終わったらタイトルへ飛ぶ
			Rot();
			SceneManager.LoadTitleScene();
		});
	}

	private void Rot()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
	}
}
