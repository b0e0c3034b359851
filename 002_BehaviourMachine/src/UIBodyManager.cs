/*
 * Base class for one town UI screen. At Awake it hides itself and indexes every child UIBody,
 * inactive ones included, by object name. Open pushes title, info and background into
 * TownUIManager, fades the town UI in and activates itself. It then opens the default body with
 * aInitial set and routes the Android back button to TownUIManager.Back.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class UIBodyManager : AutoName
{
	public UIBody _UIBodyDef;
	
	public abstract string title{get;}
	
	public abstract string info{get;}
	
	public abstract Texture bgTex{get;}
	
	public Dictionary<string, UIBody> _UIBodyDic = new Dictionary<string, UIBody>();
	
	protected override void AwakeRun()
	{
		gameObject.SetActive(false);
		
		UIBody[] aUIBodies = GetComponentsInChildren<UIBody>(true);
		
		for(int i = 0; i < aUIBodies.Length; i++)
		{
			// Dictionary.Add throws if two child bodies share a name.
			_UIBodyDic.Add(aUIBodies[i].name, aUIBodies[i]);
		}
	}
	
	public virtual void Open(bool aGotoOther = false)
	{
		// The default body's panel starts transparent, so it appears only through its own fade.
		if(_UIBodyDef.GetComponent<UIPanel>() != null){
			_UIBodyDef.GetComponent<UIPanel>().alpha = 0;
		}

		parts_chat_new_ui.instance.SetDeepClose();

		// Outside the town scene the virtual pad is switched off while the screen is open.
		if (!SceneManager._isTownScene)
		{
			SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive(false, false);
		}
		
		SingletonMonoBehaviour<TownUIManager>.instance.SetTitle(title);
		SingletonMonoBehaviour<TownUIManager>.instance.SetInfo(info);
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackGround(bgTex);

		SingletonMonoBehaviour<TownUIManager>.instance._UIFade.Open (() => {
			if(SceneManager._isTownScene)
			{
				// The UI behind the screen is hidden only after the fade-in finishes, and only in
				// the town scene.
				SingletonMonoBehaviour<TownUIManager>.instance.HideBackOfUI();
			}
		}, aGotoOther);
		
		gameObject.SetActive(true);

		_UIBodyDef.Open(true);

		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(
			() => {
				SingletonMonoBehaviour<TownUIManager>.instance.Back(true, false);
			});
	}
}
