/*
 * Debug message dialog. SetMessage fills the label and stores a callback, and OnOk hides the
 * dialog and then runs that callback, so SetMessage must be called before OK is pressed.
 */
using UnityEngine;


//--------------------------------------------------
// デバッグ用メッセージ表示画面.
//--------------------------------------------------
[RequireComponent(typeof(UIPanel))]
public class Dialog_DebugMessage : BaseDialogEffect
{
	public UILabel _MessageLbl;            // メッセージ表示ラベル


	System.Action _EndCallback;          // ダイアログ表示終了時に呼ばれるコールバック
	//==============================================================================
	protected override void Awake()
	{
		base.Awake ();
	}
//==============================================================================
	/// <summary>
	/// メッセージの設定.
	/// </summary>
	public void SetMessage(string msg, System.Action callback, int fontSize=0 )
	{
		// フォントサイズの指定があれば大きさを適用.
		if( fontSize > 0 )
		{
			// A fontSize of zero or less leaves the label's current size unchanged.
			_MessageLbl.fontSize = fontSize;
		}

		// デバッグメッセージの設定.
		_MessageLbl.text = msg;

		// 終了時に呼ばれるコールバックの登録.
		_EndCallback = callback;
	}
	//==============================================================================
	/// <summary>
	/// OKボタン.
	/// </summary>
	public void OnOk()
	{
		// The callback is invoked without a null check, so a null callback passed to SetMessage
		// makes OnOk throw after the dialog is already hidden.
		Hide( null );

		// コールバックを通知.
		_EndCallback();
	}
	//==============================================================================
}
