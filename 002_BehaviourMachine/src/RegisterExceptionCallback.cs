/*
 * Shows exceptions in a debug dialog in non-release builds. HandleLog is subscribed to Unity's log
 * in Awake and queues each exception. Update shows the oldest entry while no dialog is open, and a
 * static flag shared by all instances stays set until the dialog's close callback clears it. A
 * dialog is built only when the scene name matches the one seen on the previous attempt, so the
 * first attempt in a new scene just records the name.
 */
using UnityEngine;
using System.Collections;

public class RegisterExceptionCallback : MonoBehaviour
{
	private GameObject _UIRoot;
	private GameObject _DialogPref;
	private GameObject _DialogObj;
	private Dialog_DebugMessage _Dialog_DebugMessage;

	/// <summary>
	/// メッセージ.
	/// </summary>
	private string message = "処理中にエラーが発生しました。";


	/// <summary>
	/// 表示用のログ情報キュー.
	/// </summary>
	private System.Collections.Generic.Queue<LogInfo> loginfoQueue = new System.Collections.Generic.Queue<LogInfo>();

	/// <summary>
	/// メッセージダイアログに表示するログ情報.
	/// </summary>
	private class LogInfo
	{
		public string condition = string.Empty;
		public string stackTrace = string.Empty;
		public LogInfo(string _condition, string _stackTrace)
		{
			condition = _condition;
			stackTrace = _stackTrace;
		}
	}

	/// <summary>
	/// 起動された最初のシーン名.
	/// </summary>
	private string current_scene_name = string.Empty;

	/// <summary>
	/// メッセージ表示中フラグ.
	/// </summary>
	private static bool _MessageDisplayed = false;

	private void Awake()
	{
		Application.logMessageReceived += HandleLog;
	}

	/// <summary>
	/// Update.
	/// </summary>
	private void Update()
	{
		if (loginfoQueue.Count > 0 && !_MessageDisplayed)
		{
			ShowDialogMessage();
		}
	}

	private void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}

	/// <summary>
	/// 例外のコールバック.
	/// </summary>
	/// <param name="condition">Condition.</param>
	/// <param name="stackTrace">Stack trace.</param>
	/// <param name="type">Type.</param>
	private void HandleLog(string condition, string stackTrace, LogType type)
	{
		// Only LogType.Exception is queued; errors, warnings and asserts are ignored.
		if(BuildEnvironment.buildType != BuildType.release && type == LogType.Exception)
		{
			loginfoQueue.Enqueue(new LogInfo(condition, stackTrace));
		}
	}

	/// <summary>
	/// メッセージダイアログを表示.
	/// </summary>
	private void ShowDialogMessage()
	{
		// A new dialog child is added under "UI Root" for each message shown while the scene is
		// unchanged.
		if(CheckLevelLoading())
		{
			_UIRoot = GameObject.Find("UI Root");

			_DialogObj = NGUITools.AddChild(_UIRoot, _DialogPref);
			_DialogObj.SetActive(false);

			_Dialog_DebugMessage = _DialogObj.GetComponent<Dialog_DebugMessage>();
		}

		// When the check above fails, the old reference is reused. If it is null, as on the very
		// first attempt, the entry stays queued and the next Update tries again.
		if(_Dialog_DebugMessage != null)
		{
			LogInfo info = loginfoQueue.Dequeue();

			System.Text.StringBuilder temp = new System.Text.StringBuilder();
			temp.AppendLine(message)
					.AppendLine(info.condition)
					.AppendLine(info.stackTrace);

			_Dialog_DebugMessage.SetMessage(temp.ToString(), MessageClosed);
			_Dialog_DebugMessage.Show();

			_MessageDisplayed = true;
		}
		else
		{
			Debug.Log("Dialog_DebugMessage is null.");
		}
	}

	/// <summary>
	/// Messages the closed.
	/// </summary>
	private void MessageClosed()
	{
		_MessageDisplayed = false;
	}

	/// <summary>
	/// シーンが読み込まれていない場合、メッセージ表示を保留する
	/// </summary>
	/// <returns><c>true</c>, if level loading was checked, <c>false</c> otherwise.</returns>
	private bool CheckLevelLoading()
	{
		string sceneName = Application.loadedLevelName;
		if(!current_scene_name.Equals(sceneName))
		{
			current_scene_name = sceneName;
			return false;
		}

		return true;
	}

	/// <summary>
	/// Applications the quit.
	/// </summary>
	/// <returns>The quit.</returns>
	private IEnumerator ApplicationQuit()
	{
		yield return null;

		Application.Quit();
	}
}
