/*
 * Lighter screen manager that finds TownUIManager on its parent and writes the title and info
 * labels directly. It sets no background and no back-button handler. At Awake it hides itself and
 * indexes its child bodies by name, just as UIBodyManager does.
 */
using UnityEngine;
using System.Collections.Generic;

//あらたUIのマネージャー
public abstract class UIBodyManager2 : AutoName
{
	public UIBody _UIBodyDef;

	public abstract string title{get;}

	public abstract string info{get;}

	public Dictionary<string, UIBody> _UIBodyDic = new Dictionary<string, UIBody>();

	TownUIManager _NewUIManager;
	public TownUIManager newUIManager
	{
		get
		{
			if (!_NewUIManager)
			{
				_NewUIManager = transform.parent.GetComponent<TownUIManager>();
			}
			return _NewUIManager;
		}
	}

	protected override void AwakeRun()
	{
		gameObject.SetActive(false);

		UIBody[] aUIBodies = GetComponentsInChildren<UIBody>(true);

		for(int i = 0; i < aUIBodies.Length; i++)
		{
			// A duplicate child body name makes Dictionary.Add throw.
			_UIBodyDic.Add(aUIBodies[i].name, aUIBodies[i]);
		}
	}

	//そのアカウントの状態等によってそのマネージャーを開いたときどの子をOpenするかを変えたいときはこの関数内でOpenを特別に呼び出してください。
	public void Open()
	{
		newUIManager._UILabelTitle.text = title;
		newUIManager._UILabelInfo.text = info;

		newUIManager._UIFade.Open(() => {
		}, false);

		gameObject.SetActive(true);

		// Opens the default body with aInitial true, which hides the background immediately.
		_UIBodyDef.Open(true);
	}
}
