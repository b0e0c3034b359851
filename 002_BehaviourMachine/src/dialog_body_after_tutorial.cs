/*
 * Dialog body that shows one of two pairs of labels and can close itself after a delay. A one-shot
 * static callback runs when the dialog is disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class dialog_body_after_tutorial : UIParts2
{
	public List<GameObject> labelObjs = new List<GameObject>();
	public static dialog_body_after_tutorial activeInstance = null;
	public static System.Action closeAction = null;

	public void SetAutoCloseTime(float time)
	{
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(time, () => {
			DialogManager.Close("dialog_body_after_tutorial", false);
		});
	}

	/// <summary>
	/// labelObjs needs at least four entries. When isFirst is true, indices 0 and 1 are shown;
	/// otherwise indices 2 and 3 are shown.
	/// </summary>
	public void SetBody(bool isFirst)
	{
		if (isFirst)
		{
			labelObjs[0].SetActive(true);
			labelObjs[1].SetActive(true);
			labelObjs[2].SetActive(false);
			labelObjs[3].SetActive(false);
		}
		else
		{
			labelObjs[0].SetActive(false);
			labelObjs[1].SetActive(false);
			labelObjs[2].SetActive(true);
			labelObjs[3].SetActive(true);
		}
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();
		if (closeAction != null)
		{
			closeAction();
			// The callback is cleared after it runs, so it fires once and not on every later
			// disable.
			closeAction = null;
		}
	}
}
