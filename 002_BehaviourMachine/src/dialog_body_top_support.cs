/*
 * Support menu body with three buttons: account transfer, cache clear and contact support. When
 * GameApiManager reports isClose, the first two are disabled and reskinned, while support stays
 * available. The support path opens a blank web view page. It then injects JavaScript that builds
 * a hidden POST form with app, user and optional purchase details and submits it. Every value is
 * escaped before it goes into that script.
 */
using UnityEngine;

public class dialog_body_top_support : UIParts2 {

	protected override void OnEnableRun() {
		base.OnEnableRun();

		if( !SingletonMonoBehaviour<GameApiManager>.instance.isClose ) {
			_UIButtonDic["btn_01"].SetOnClick( OnTransferBtn );
			_UIButtonDic["btn_02"].SetOnClick( OnCacheClear );
		} else {
			// Disabling the collider and the UIButton and swapping the sprite makes the button
			// look and act inert.
			_UIButtonDic["btn_01"].GetComponent<BoxCollider>().enabled = false;
			_UIButtonDic["btn_01"].GetComponent<UIButton>().enabled = false;
			_UIButtonDic["btn_01"].GetComponent<UISprite>().spriteName = "btn_deco";

			_UIButtonDic["btn_02"].GetComponent<BoxCollider>().enabled = false;
			_UIButtonDic["btn_02"].GetComponent<UIButton>().enabled = false;
			_UIButtonDic["btn_02"].GetComponent<UISprite>().spriteName = "btn_deco";
		}
		_UIButtonDic["btn_03"].SetOnClick( OnSupportBtn );
	}

	private void OnSupportBtn() {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false);

		// 二重押下防止
		this._UIButtonDic["btn_03"].GetComponent<BoxCollider>().enabled = false;
		// The collider is re-enabled 0.5 seconds later by a coroutine run on GameCoreRoot, so taps
		// in that window are ignored.
		CoroutineExtensions.WaitThenCallbackRoutine( SingletonExecInEditNoUpdate<GameCoreRoot>.instance, 0.5f, () => {
			this._UIButtonDic["btn_03"].GetComponent<BoxCollider>().enabled = true;
		} );

		ShowSupport();
	}

	public static void ShowSupport() {

		// ShowSupport passes no purchase details, so those three form fields are sent empty.
		ShowSupportWithTransaction();
	}

	/// <summary>
	/// アプリ内課金が失敗していた場合に使用する
	/// </summary>
	public static void ShowSupportWithTransaction(string purchaseId = "", string receipt = "", string signature = "") {

		// In the town scene the town menu is clicked first, before the web view opens.
		if(SceneManager._isTownScene)
		{
			Panel_TownMenu.instance.ClickMenu();
		}

		// Every value is escaped because each is placed inside a single-quoted JavaScript string
		// below; an unescaped quote or line break would end the literal early.
		var applicationId = EscapeJavaScriptString( GameLibHelper.applicationId );
		var xAppId  = EscapeJavaScriptString( GameLibHelper.xAppId );
		var xUid = EscapeJavaScriptString( GameLibHelper.XUserId );
		purchaseId = EscapeJavaScriptString( purchaseId );
		receipt = EscapeJavaScriptString( receipt );
		signature = EscapeJavaScriptString( signature );

		// The form script is added in OpenPage's callback, once the blank page is ready, which
		// gives it a document body to append to.
		SingletonMonoBehaviour<WebView>.instance.OpenPage(string.Empty, () => {
			var urlJavaScript = "(function () {" +
					"var form = document.createElement('form');" +
					"form.method = 'post';" +
					"form.action = 'https://help.support.example/?action=inquiry_form';" +

					"parameter = document.createElement('input');" +
					"parameter.type = 'hidden';" +
					"parameter.name = 'app_id';" +
					"parameter.value  = '" + applicationId + "';" +
					"form.appendChild(parameter);" +
					
					"parameter = document.createElement('input');" +
					"parameter.type = 'hidden';" +
					"parameter.name = 'x_app_id';" +
					"parameter.value = '" + xAppId + "';" +
					"form.appendChild(parameter);" +

					"parameter = document.createElement('input');" +
					"parameter.type = 'hidden';" +
					"parameter.name = 'x_uid';" +
					"parameter.value = '" +xUid+ "';" +
					"form.appendChild(parameter);" +

					"parameter = document.createElement('input');" +
					"parameter.type = 'hidden';" +
					"parameter.name = 'purchase_id';" +
					"parameter.value = '" + purchaseId + "';" +
					"form.appendChild(parameter);" +

					"parameter = document.createElement('input');" +
					"parameter.type = 'hidden';" +
					"parameter.name = 'receipt';" +
					"parameter.value = '" + receipt + "';" +
					"form.appendChild(parameter);" +

					"parameter = document.createElement('input');" +
					"parameter.type = 'hidden';" +
					"parameter.name = 'signature';" +
					"parameter.value = '" + signature + "';" +
					"form.appendChild(parameter);" +

					"document.body.appendChild(form);" +
					"form.submit();" +
					"document.body.removeChild(form);" +
					"})()";
			// The web view's back button is turned off while the form is shown, and the close
			// handler turns it on again and returns true so the view still closes.
			SingletonMonoBehaviour<WebView>.instance.uniWebView.backButtonEnable = false;
			SingletonMonoBehaviour<WebView>.instance.uniWebView.OnWebViewShouldClose += (webview) => {
				webview.backButtonEnable = true;
				return true;
			};
			SingletonMonoBehaviour<WebView>.instance.gameObject.SetActive(true);
			// The script creates the form, submits it and removes it, so the page navigates to the
			// inquiry form with the six fields posted.
			SingletonMonoBehaviour<WebView>.instance.uniWebView.AddJavaScript(urlJavaScript);
		});
	}

	/// <summary>
	/// JavaScriptの文字列リテラル用にエスケープする
	/// </summary>
	private static string EscapeJavaScriptString( string aValue ) {
		// Null or empty input is returned unchanged; concatenating a null into the script adds
		// nothing.
		if( string.IsNullOrEmpty( aValue ) ) {
			return aValue;
		}
		// Backslashes are doubled first so the backslashes added by later replacements are not
		// doubled again. For example, it\'s becomes it\\\'s. A '<' becomes the hex escape \x3c, so
		// that character never appears literally in the script.
		return aValue.Replace( "\\", "\\\\" ).Replace( "'", "\\'" ).Replace( "\r", "\\r" ).Replace( "\n", "\\n" ).Replace( "<", "\\x3c" );
	}

	/// <summary>
	/// 引き継ぎ
	/// </summary>
	private void OnTransferBtn() {

		// サウンド
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false);
		
		// The master DB is refreshed before the takeover dialog opens. If the download fails, an
		// error is logged and no dialog opens.
		MasterDB.instance.RefreshDownloadDB((bool result, bool update) => {
			if(result == false)
			{
				Debug.LogError("!!! master db download failed.");
			}
			else
			{
				DialogManager.OpenTakeoverCore();
			}
		});
	}

	/// <summary>
	/// キャッシュクリア
	/// </summary>
	public void OnCacheClear() {

		// サウンド
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false);
		
		// Only plays the tap sound and opens the separate cache-clear dialog; no clearing happens
		// here.
		DialogManager.OpenCacheClearDialog();
	}
}
