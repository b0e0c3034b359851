using UnityEngine;

public class MenuEvent : MonoBehaviour {

	// UIButtonのOnClickに配置
	public string changePageName = string.Empty;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// These are UIButton OnClick targets; the menu manager receives a SendMessage with
	/// changePageName as the page to open.
	/// </summary>
	public void changePage()
	{
		MenuSceneManager.SharedMenuSceneManager ().SendMessage ("OnMenuChange", changePageName);
	}

	public void backPage()
	{
		MenuSceneManager.SharedMenuSceneManager ().SendMessage ("OnMenuBack");
	}

	public void onLoadingQuest()
	{
		MenuSceneManager.SharedMenuSceneManager ().SendMessage ("onLoadingQuest");
	}
}
