/*
 * Singleton named UiManager. At run-time awake it loads a loading-panel prefab from Resources
 * under itself. It also switches the _Blocker object, whose first child serves as an optional
 * icon, and SetWaitBlocker defers the same call through WaitThenCallbackRoutine.
 */
using UnityEngine;


/****************************************************************/
/*! 
 * @brief   UiManager
 * @note 
 */
/****************************************************************/


public class UiManager: SingletonExecInEdit<UiManager> 
{    
	public GameObject _Blocker;
	public Camera _UiCamera;

	protected override void AwakeEdit()
	{
		name = "UiManager";
	}

	protected override void AwakeRun ()
	{
		base.AwakeRun();

		GameObject target = Resources.Load<GameObject>("LocalData/Loading/Panel_NowLoading_Anime_Black");

		GameObject instance = Instantiate(target) as GameObject;

		instance.ResetTransform(gameObject, false);
	}

	public void SetBlocker(bool aActive, bool showIcon = false)
	{
		_Blocker.SetActive(aActive);

		// Deactivation always hides the icon, while activation touches it only with showIcon, so
		// SetBlocker(true) keeps the icon's last state.
		if(showIcon || !aActive)
		{
			_Blocker.transform.GetChild(0).gameObject.SetActive(aActive);
		}
	}

	public void SetWaitBlocker(bool aActive, float waitTime = 0.5f, bool showIcon = false)
	{
		this.WaitThenCallbackRoutine(waitTime, ()=>{
			SetBlocker(aActive, showIcon);
		});
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		if(SingletonMonoBehaviour<VirtualPad>.hasInstance)
		{
			SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive(true);
		}
	}
}
