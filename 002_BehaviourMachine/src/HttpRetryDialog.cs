/*
 * A singleton retry dialog: Show fades the panel in and can swap the retry button's callback, and
 * every retry click hides the panel through the handler added in Awake.
 */
using UnityEngine;

public class HttpRetryDialog : SingletonMonoBehaviour<HttpRetryDialog>
{
	public GameObject dialog;
	public UILabel label;
	public UIButton retry;

	private EventDelegate.Callback mRetryCallback;

	protected override void Awake() {
		base.Awake();

		if (retry != null) {
			// This hide handler stays registered, so any callback added by Show runs alongside it
			// on each click.
			EventDelegate.Add(retry.onClick, () => {OnClick();});
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	public void Show(string message = null, EventDelegate.Callback onRetry = null) {

		dialog.SetActive(true);
		dialog.GetComponent<UIPanel>().alpha = 0.0f;
		// Starts from alpha 0 and tweens to 1 over half a second.
		TweenAlpha.Begin(dialog, 0.50f, 1.0f);

		if (label && message != null) label.text = message;

		// コールバック登録
		if (onRetry != null) {
			// Only the latest onRetry is kept, and a null onRetry leaves the earlier callback
			// attached.
			if (mRetryCallback != null) EventDelegate.Remove(retry.onClick, mRetryCallback);
			mRetryCallback = onRetry;
			EventDelegate.Add(retry.onClick, onRetry);
		}
	}

	public void Hide() {
		dialog.SetActive(false);
	}

	void OnClick() {
		//通信の再開
		dialog.SetActive(false);
	}

	/// <summary>
	/// タイトルへ戻る
	/// </summary>
	public void LoadTitleScene () {
		SceneManager.LoadTitleScene ();
	}

}
