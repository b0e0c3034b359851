/*
 * Persistent debug launcher. It draws an on-screen button back to the debug scene, restores a
 * character choice and an invincibility toggle from PlayerPrefs in Start, and saves them when a
 * scene button is clicked or the toggle changes.
 */
using UnityEngine;

public class DebugManager : SingletonMonoBehaviour<DebugManager>
{
    private UIPopupList popup;
    private UIToggle toggle;

    private void OnGUI()
    {
        GUI.skin.button.fontSize = 20;

		if (GUI.Button(new Rect(10, 10, Screen.width / 10f, Screen.height / 10f), "debug", GUI.skin.button))
		{
			Application.LoadLevel("DebugScene");
			// DontDestroyOnLoad in Start keeps this object across scene loads, so it has to be
			// destroyed explicitly when going back to the debug scene.
			Destroy(gameObject);
		}
	}

    private void Start()
    {
        popup = GameObject.FindObjectOfType<UIPopupList>();
        // A missing key reads as 0, which selects the first popup item.
        popup.value = popup.items[PlayerPrefs.GetInt("CHARA_TYPE")];

        toggle = GameObject.FindObjectOfType<UIToggle>();
        toggle.value = PlayerPrefs.GetInt("INVINCIBLE_MODE") > 0 ? true : false;

        DontDestroyOnLoad(gameObject);

        Time.timeScale = 1f;
    }

    public void OnClick()
    {
        // The scene name is the touched button's GameObject name. The popup's selected index is
        // then stored under CHARA_TYPE, and nothing is stored if the value matches no item.
        Application.LoadLevel(UICamera.currentTouch.current.name);

        for (int i = 0; i < popup.items.Count; i++)
        {
            if (popup.value == popup.items[i])
            {
                PlayerPrefs.SetInt("CHARA_TYPE", i);
                break;
            }
        }
    }

    public void OnCheck()
    {
        if (toggle != null)
        {
            PlayerPrefs.SetInt("INVINCIBLE_MODE", toggle.value ? 1 : 0);
        }
    }
}
