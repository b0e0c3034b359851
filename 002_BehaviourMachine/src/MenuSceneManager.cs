/*
 * Builds menu pages from prefabs under baseUIRoot, keeps them by name and switches between them
 * with a back history. Awake instantiates each listed path, hides every page but the header, then
 * opens test_option_menu. OnMenuChange shows a page, hides the previous one and appends the new
 * one to the history. OnMenuBack hides the last entry and reactivates the one before it, and
 * OnMenuClear hides every entry. The static accessor is set in Start, so it returns null to
 * callers that run before this object's Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuSceneManager : MonoBehaviour
{
    private GameObject activePage;
	public GameObject baseUIRoot;

    // メニューシーン追加シーン
    private List<string> page_list = new List<string> { 
        "Prefab/UIScene/Common/header_panel" ,
        "Prefab/UIScene/AriaSelect/aria_select_panel" ,
        "Prefab/UIScene/AriaSelect/quest_select_panel" ,
        "Prefab/UIScene/AriaSelect/test_option_menu"
    };

    // メニュー戻る用
    private List<GameObject> back_history = new List<GameObject>();

    // インスタンスデータ
    private Dictionary<string, GameObject> page_instance = new Dictionary<string, GameObject>();

	// シングルトン
	private static MenuSceneManager _thiz { get; set; }
	public static MenuSceneManager SharedMenuSceneManager()
	{
		return _thiz;
	}

    // Use this for initialization
    void Start()
    {
		_thiz = this;
    }

    void Awake()
    {
        // ベースパネルにそれぞれをシーンを追加
        foreach (string scene_name in page_list)
        {
            GameObject obj = NGUITools.AddChild(this.baseUIRoot, (GameObject)Resources.Load(scene_name));
            // Keys are the instance names without "(Clone)", so a page is looked up by its
            // prefab's own name.
            obj.name = obj.name.Replace("(Clone)", string.Empty);

            // The header stays visible; every other page starts hidden.
            if (obj.name.IndexOf("header_panel") == -1)
            {
                obj.SetActive(false);
            }
            // Dictionary.Add throws on a duplicate key, so two prefabs with the same name, or a
            // LoadPage for a page already loaded, raise an exception.
            page_instance.Add(obj.name, obj);
        }

        OnMenuChange("test_option_menu");
        
	}

    // Update is called once per frame
    void Update()
    {

    }

    /**
     * メニューページの読み込み
     */

    public void LoadPage(string path)
    {
        GameObject obj = NGUITools.AddChild(this.baseUIRoot, (GameObject)Resources.Load(path));
        obj.name = obj.name.Replace("(Clone)", string.Empty);

        if (obj.name.IndexOf("header_panel") == -1)
        {
            obj.SetActive(false);
        }
        page_instance.Add(obj.name, obj);
    }

    public void ActiveMenu(string menuName , bool value , bool isChaneActive)
    {
        // The indexer throws for an unknown name, so the else branch is reached only when the
        // stored object has been destroyed.
        GameObject menu = page_instance[menuName];
       
        if(menu)
        {
            // The old page is hidden only when a page is being shown; with value false, the named
            // page is hidden but still becomes activePage and enters the history.
            if(isChaneActive == true && activePage != null && value == true)
            {
                activePage.SetActive(false);
            }

            menu.SetActive(value);

            if(isChaneActive)
            {
                activePage = menu;
                // Opening the same page twice adds two entries, and OnMenuBack then steps through
                // both.
                back_history.Add(activePage);   
            }

        } else {
        }
    }

    // メニュー変更
    public void OnMenuChange(string menuName)
    {
        this.ActiveMenu(menuName, true, true);
    }

    // メニュー戻る
    public void OnMenuBack()
    {
        // 戻るの履歴があるなら
        if(back_history.Count > 0)
        {
            // For a history of A, B, C, this hides C, shows B and makes it active, then removes C;
            // with one entry, the page is hidden and the history empties while activePage keeps
            // it.
            int activeMenuIndex = back_history.Count-1;
            int beforeMenuIndex =  activeMenuIndex-1;
            GameObject activeMenu = back_history[activeMenuIndex];

            // 現在のメニューを破棄する
            if(activeMenu != null )
            {
                activeMenu.SetActive(false);

                // プレビューメニューが存在するならば
                if(beforeMenuIndex >= 0)
                {
                    GameObject beforeMenu = back_history[beforeMenuIndex];
                    beforeMenu.SetActive(true);
                    activePage = beforeMenu;
                }
                
                back_history.RemoveAt(activeMenuIndex);   
            }

        } else {
        }
    }

    // メニュー履歴をクリア
    public void OnMenuClear()
    {
        // activePage is left unchanged, so the next OnMenuChange calls SetActive(false) on it
        // again.
        foreach(GameObject menu in back_history)
        {
            if(menu != null )
            {
                menu.SetActive(false);
            }
        }
        back_history.Clear();
    }

    public void onLoadingQuest()
    {
        // Replaces the current scene with the scene named BattleScene.
        Application.LoadLevel("BattleScene");
    }
}
