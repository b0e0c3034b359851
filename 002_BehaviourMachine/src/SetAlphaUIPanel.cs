/*
 * Fades a UIPanel in whenever its object is enabled and out whenever it is disabled. A callback
 * stored with SetCallbackAction is passed to the next fade only, then cleared.
 */
using UnityEngine;

public class SetAlphaUIPanel : MonoBehaviour {
	private UIPanel uiPanel;
	public System.Action action;

	void Awake () {
		uiPanel = this.gameObject.GetComponent<UIPanel>();
	}

	void OnEnable()
	{
		uiPanel = this.gameObject.GetComponent<UIPanel>();
		if(action == null) OpeningEffect();
		else OpeningEffect(action);
		// Clearing action here means a stored callback fires for one transition only.
		action = null;
	}
	void OnDisable()
	{
		if(action == null)ClosingEffect();
		else ClosingEffect(action);
		action = null;
	}

	public void OpeningEffect(System.Action callback = null)
	{
		uiPanel.alpha = 0f;
		LeanTween.value(this.gameObject, (float val) => { uiPanel.alpha = val; }, 0f, 1f, 0.15f).setDelay(0.08f).setOnComplete(() => { if(callback!=null)callback();});
		this.gameObject.transform.localScale = Vector3.one * 0.98f;
	}
	
	public void ClosingEffect(System.Action callback = null)
	{
		LeanTween.value(this.gameObject, (float val) => { uiPanel.alpha = val; }, 1f, 0f, 0.15f).setOnComplete(() => { if(callback!=null)callback();});
	}
	
	public void SetCallbackAction(System.Action action)
	{
		this.action = action;
	}
}
