/*
 * Parental consent step for a purchase. Yes closes this dialog and calls onSuccess if it is set,
 * no closes all dialogs, and the info button opens a web page.
 */
using UnityEngine;

public class dialog_body_shop_parental_authority : UIParts2 {
	public System.Action onSuccess;

	public void SetBody() { }
	
	/// <summary>
	/// Raises the click yes event.
	/// </summary>
	public void OnClickYes () {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
		DialogManager.Close();
		if(onSuccess != null) onSuccess();
	}
	
	/// <summary>
	/// Raises the click no event.
	/// </summary>
	public void OnClickNo () {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
		DialogManager.CloseAll();
	}
	
	public void OnClickAgreement() {
		// The info button's collider is off for a 0.5 wait, so a quick repeat tap is ignored.
		_UIButtonDic["Btn_Info"].GetComponent<BoxCollider>().enabled = false;
		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, () => { _UIButtonDic["Btn_Info"].GetComponent<BoxCollider>().enabled = true; });
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.publisher-site.example/aos/soularms.html");
	}
}
