/*
 * Keeps the connecting dialog drawn on top by raising its parent panel's depth. In the tutorial
 * scene, it hides the tutorial's dummy UI root after the first update and shows the root again
 * when the dialog is disabled.
 */
using UnityEngine;

public class dialog_body_ConectingNow : UIParts2
{
	protected override void StartRun()
	{
		base.StartRun();

		UIPanel uiPanel = gameObject.GetComponentInParent<UIPanel>();
		uiPanel.depth = 200000;
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		if (SingletonMonoBehaviour<TutorialSceneManager>.hasInstance)
		{
			SingletonMonoBehaviour<TutorialSceneManager>.instance.DummyUIRoot.SetActive(false);
		}
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		if (SingletonMonoBehaviour<TutorialSceneManager>.hasInstance)
		{
			SingletonMonoBehaviour<TutorialSceneManager>.instance.DummyUIRoot.SetActive(true);
		}
	}
}
