/*
 * Ties a UI button to a DrawerFade. A click opens this drawer, closes every other drawer in the
 * shared list, then runs the caller's callback.
 */
using UnityEngine;

[System.Serializable]
public class ButtonDrawer {
	
	public UIButton _UIButton;
	public DrawerFade _DrawerFade;

	public bool _EnableFlag = true;
	
	// ボタンドロワーのリスト
	[System.NonSerialized]
	public System.Collections.Generic.List<ButtonDrawer> _ButtonDrawerList;
	
	/// <summary>
	/// Init must run before any click, because Open walks the list stored here.
	/// </summary>
	public void Init(System.Collections.Generic.List<ButtonDrawer> aButtonDrawerList, System.Action aOnClick) {
		_UIButton.SetOnClick(() => {
			Open();
			aOnClick();
		});

		_ButtonDrawerList = aButtonDrawerList;
	}
	
	public void Open() {
		for (int i = 0; i < _ButtonDrawerList.Count; i++) {
			// This is a plain class, so this is a reference comparison.
			if (_ButtonDrawerList[i] == this) {// 同じオブジェクトなら
				if (_ButtonDrawerList[i]._DrawerFade) {// nullチェック
					_ButtonDrawerList[i]._DrawerFade.Open();
				}
			}
			else {
				if (_ButtonDrawerList[i]._DrawerFade) {// nullチェック
					_ButtonDrawerList[i]._DrawerFade.Close();
				}
			}
		}
	}
}
