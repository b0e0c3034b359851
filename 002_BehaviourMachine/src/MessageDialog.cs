/*
 * A singleton one-button message dialog: Show fades in the panel, sets the text and replaces the
 * button's extra callback, and the handler added in Awake hides the panel on every click.
 */
using UnityEngine;

public class MessageDialog : SingletonMonoBehaviour<MessageDialog>
{
	public GameObject dialog;
	public UILabel label;
	public UIButton button;
	private EventDelegate.Callback lastCallback;

	protected override void Awake() {
		base.Awake();

		if (this.button != null) {
			EventDelegate.Add(this.button.onClick, () => {this.OnClick();});
		}
	}
		
	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Show(string message, EventDelegate.Callback onclick = null) {

		dialog.SetActive(true);
		dialog.GetComponent<UIPanel>().alpha = 0.0f;
		TweenAlpha.Begin(dialog, 0.50f, 1.0f);
		if (label) this.label.text = message;
		// Unlike HttpRetryDialog, the previous callback is always removed, so a Show with no
		// callback leaves only the hide handler.
		if (lastCallback != null) EventDelegate.Remove(this.button.onClick, lastCallback);
		lastCallback = onclick;
		if (onclick != null) EventDelegate.Add(this.button.onClick, onclick);
	}

	public void Hide() {
		dialog.SetActive(false);
	}

	void OnClick() {
		dialog.SetActive(false);
	}
}
