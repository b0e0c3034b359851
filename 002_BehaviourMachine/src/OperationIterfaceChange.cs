/*
 * Toggles the shared DefConst.usingJoystick flag when the button is pressed, and keeps a UI label
 * naming the active input mode.
 */
using UnityEngine;

public class OperationIterfaceChange : MonoBehaviour {
	public UILabel _btnLabel;

	// Use this for initialization
	void Start () {
		ChangeLabel();
	}
	
	public void OnChangeButton() {
		DefConst.usingJoystick = !DefConst.usingJoystick;
		ChangeLabel();
	}
	
	private void ChangeLabel() {
		if(DefConst.usingJoystick) {
			_btnLabel.text = "ジョイスティック操作";
		}
		else {
			_btnLabel.text = "タッチポインタ操作";
		}
	}
}
