using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one window panel at a time: Show hides the window on top and shows the new one above it,
/// Close hides the top window and shows the one under it again.
/// </summary>
public static class UIWindow
{
	static readonly List<UIPanel> mHistory = new List<UIPanel>();

	public static void Show(UIPanel panel)
	{
		if (panel == null)
		{
			return;
		}
		mHistory.RemoveAll(p => p == null || p == panel);
		if (mHistory.Count > 0)
		{
			mHistory[mHistory.Count - 1].gameObject.SetActive(false);
		}
		mHistory.Add(panel);
		panel.gameObject.SetActive(true);
	}

	public static void Close()
	{
		mHistory.RemoveAll(p => p == null);
		if (mHistory.Count == 0)
		{
			return;
		}
		UIPanel top = mHistory[mHistory.Count - 1];
		mHistory.RemoveAt(mHistory.Count - 1);
		top.gameObject.SetActive(false);
		if (mHistory.Count > 0)
		{
			mHistory[mHistory.Count - 1].gameObject.SetActive(true);
		}
	}
}
