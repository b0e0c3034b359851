/*
 * On start, hooks a close handler onto the web view, asks the town menu to show news, fades and
 * loads the town scene; the handler then unhooks itself.
 */
using UnityEngine;

public class NewsScene : SingletonMonoBehaviour<NewsScene> {
	// Use this for initialization
	void Start () {
		WebView.instance.OnClose = OnCloseDailyNews;
		Panel_TownMenu.instance.OnNews();
		FadeManager.FadeBlack(false, 0.5f, null, false, false);
		SceneManager.LoadTownScene();
	}
	
	public void OnCloseDailyNews() {
		Debug.LogError("OnCloseDailyNews");
		WebView.instance.OnClose = null;
	}
}
