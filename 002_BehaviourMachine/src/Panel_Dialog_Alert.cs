using UnityEngine;

/// <summary>
/// Dialog alert.
/// </summary>
public class Panel_Dialog_Alert : BaseDialogEffect
{
	public UILabel _Message;

	/// <summary>
	/// コールバック
	/// </summary>
	private CloseCallBack _closeCallBack;

	public void SetMessage(string msg)
	{
		_Message.text = msg;
	}

	public void setCloseCallBack(CloseCallBack callback)
	{
		this._closeCallBack = callback;
	}

	/// <summary>
	/// OK押下時の処理
	/// </summary>
	public void OnOk()
	{
		SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		// Hide runs first, and the callback is cleared after one call so it fires once.
		Hide();
		
		// 閉じた時のコールバックを返す　（NULLの場合はない)
		if (_closeCallBack != null) {
			_closeCallBack();
			_closeCallBack = null;
		}
	}

	/// <summary>
	/// Closes the closedclick.
	/// </summary>
	public void OnClose()
	{
		// Same as OnOk except for the sound effect.
		SoundManager.instance.PlaySE(1, 2, 0f, false, -1, 0.05f);
		Hide();
		
		// 閉じた時のコールバックを返す　（NULLの場合はない)
		if (_closeCallBack != null) {
			_closeCallBack();
			_closeCallBack = null;
		}
	}

	/// <summary>
	/// コールバック用
	/// </summary>
	public delegate void CloseCallBack();
}
