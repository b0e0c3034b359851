/*
 * Loads three panel scenes additively and asynchronously. Each frame it then looks for their root
 * objects, hides the quest and area panels inside them, and gives each root's PanelScene the _base
 * object as its UI root. PanelScene then moves its MainPanel under that root and destroys its own
 * object on its next Update, which ends these lookups. The static accessor is set in Start.
 */
using UnityEngine;

public class MenuSceneManager_additive : MonoBehaviour
{
    private GameObject activePage;

	// シングルトン
	private static MenuSceneManager_additive _thiz { get; set; }
	public static MenuSceneManager_additive SharedMenuSceneManager_additive()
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
        Application.LoadLevelAdditiveAsync("header_panel");
        Application.LoadLevelAdditiveAsync("quest_select_panel");
        Application.LoadLevelAdditiveAsync("aria_select_panel");
	}

    // Update is called once per frame
    void Update()
    {
        // Update needs an active object named _base; GameObject.Find sees only active objects.
        GameObject root = GameObject.Find("_base").transform.gameObject;

        GameObject additiveObject = GameObject.Find("header_panel_root");
        if(additiveObject)
        {           
            PanelScene scene = (PanelScene)additiveObject.GetComponent("PanelScene");
            scene.setUIRoot(root);
        }

        additiveObject = null;
        additiveObject = GameObject.Find("quest_select_panel_root");
        if(additiveObject)
        {           
            // The panel is hidden on every frame while its root still exists, so it is already
            // hidden when PanelScene moves it under _base.
            GameObject panel = additiveObject.transform.FindChild("quest_select_panel").gameObject;
            panel.SetActive(false);

            PanelScene scene = (PanelScene)additiveObject.GetComponent("PanelScene");
            scene.setUIRoot(root);
        }

        additiveObject = GameObject.Find("aria_select_panel_root");
        if(additiveObject)
        {           
            GameObject panel = additiveObject.transform.FindChild("aria_select_panel").gameObject;
            panel.SetActive(false);

            PanelScene scene = (PanelScene)additiveObject.GetComponent("PanelScene");
            scene.setUIRoot(root);
        }

        // The first page opens from Update while no page is active; until aria_select_panel sits
        // under _base, OnMenuChange does nothing and the next frame tries again.
        if(activePage == null)
        {
            OnMenuChange("aria_select_panel");
        }
    }

    public void OnMenuChange(string menuName)
    {
        GameObject root = GameObject.Find("_base").transform.gameObject;
        Transform menuTransform = root.transform.FindChild(menuName);
        // Null when _base has no child of that name; then nothing changes and activePage keeps its
        // value.
        GameObject menu = menuTransform != null ? menuTransform.gameObject : null;

        if(menu)
        {
            if(activePage != null)
            {
                activePage.SetActive(false);
            }
            menu.SetActive(true);
            activePage = menu;
        }
    }

    public void OnMenuBack()
    {
    }
    
}
