/*
 * Confirm panel that Show activates. The first Show wires both buttons to hide the panel and run
 * the given callbacks, and later calls keep those first callbacks.
 */
using UnityEngine;

public class UIConfirmDialog : MonoBehaviour {
	public UIButton _BtnOk;
	public UIButton _BtnCancel;
	bool registed = false;
	public void Show(EventDelegate.Callback ok, EventDelegate.Callback cancel = null) {
		if (!registed) {
			EventDelegate.Add (_BtnOk.onClick, Hide);
			EventDelegate.Add (_BtnCancel.onClick, Hide);
			if(ok != null) EventDelegate.Add (_BtnOk.onClick, ok);
			if(cancel != null) EventDelegate.Add (_BtnCancel.onClick, cancel);
			registed = true;
		}
		gameObject.SetActive (true);
	}

	public void Hide() {
		gameObject.SetActive (false);
	}
}
