/*
 * Agreement dialog. One handler opens the terms page in the web view. The other records the
 * agreement in PlayerPrefs, closes the dialog and runs the callback stored by SetBody.
 */
using UnityEngine;

public class dialog_body_agreement_confirm : UIParts2 
{
	protected System.Action _OnClickYes;

	public void SetBody(System.Action onClickYes)
	{
		_OnClickYes = onClickYes;
	}

	public void OnConfirmedOne()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SE_ID.se_01_uresii2);

		PlayerPrefs.SetInt("agreement_confirm", 1);
		DialogManager.Close();

		if (_OnClickYes != null)
		{
			_OnClickYes();
		}
	}

	public void OnAgreement()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SE_ID.se_01_uresii2);

		// The collider stays off for half a second, so quick repeated taps cannot open the page
		// several times.
		_UIButtonDic["btn_agreement"].GetComponent<BoxCollider>().enabled = false;

		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.5f, () => {
			_UIButtonDic["btn_agreement"].GetComponent<BoxCollider>().enabled = true;
		});

		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://publisher.example/terms/soularms.html");
	}
	private void ShowValidatedDialog()
	{

	}



}
