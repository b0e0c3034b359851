/*
 * Fades and vertically stretches a UIPanel's object in when shown, and fades it out before
 * deactivating it when hidden, all through LeanTween on the same GameObject. Show activates the
 * object and then starts the open tweens. Hide starts the close tweens and schedules deactivation
 * after the alpha duration. The panel reference is fetched lazily in Awake, Show and Hide, so Show
 * or Hide may run before Awake.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class BaseDialogEffect : MonoBehaviour
{
	UIPanel		_UIPanelAlpha;
	
	bool		_DialogMoveInAlphaFlag = true;
	bool 		_DialogMoveInScaleFlag = true;
	
	/// <summary>
	/// Off by default, so closing only fades and keeps the full height.
	/// </summary>
	bool 		_DialogMoveOutScaleFlag = false;
	bool 		_DialogMoveOutAlphaFlag = true;
	
	float		_ContentMoveTime = 0.15f;
    const float gVerticalScaleTime = 0.15f;
    const float gVerticalScaleOut = 0.7f;
    const float gAlphaOut = 0.0f;
    const float gAlphaTime = 0.25f;


	protected virtual void Awake()
	{
		if(_UIPanelAlpha == null)
			_UIPanelAlpha = GetComponent<UIPanel>();
	}

	public void Show(System.Action callback = null)
	{
		if(_UIPanelAlpha == null)
			_UIPanelAlpha = GetComponent<UIPanel>();

		gameObject.SetActive(true);
		
		TransitionCustomOpen();
	}
	
	public void Hide(System.Action callback = null)
	{
		if(_UIPanelAlpha == null)
			_UIPanelAlpha = GetComponent<UIPanel>();

		TransitionCustomClose();
		// The delay equals the 0.25s fade, which is longer than the 0.15s scale tween, so the
		// object stays active until the fade ends.
		LeanTween.delayedCall(gameObject, gAlphaTime, () => {		//アニメーション時間後に非表示
			gameObject.SetActive(false);
		});
	}
	
	protected void TransitionCustomOpen()
	{
		// Full alpha is restored first so a panel faded out by an earlier Hide is visible again
		// even when the alpha tween is off.
		_UIPanelAlpha.alpha = 1f;
		
		if(_DialogMoveInAlphaFlag)
		{
            _UIPanelAlpha.alpha = gAlphaOut;
            LeanTween.value(gameObject, (alpha) => { _UIPanelAlpha.alpha = alpha; }, gAlphaOut, 1f, gAlphaTime);
		}
		
		if(_DialogMoveInScaleFlag)
		{
            transform.SetLocalScaleY(gVerticalScaleOut);
            LeanTween.scaleY(gameObject, 1f, gVerticalScaleTime);
		}
	}
	
	protected void TransitionCustomClose()
	{
		if(_DialogMoveOutAlphaFlag)
		{
			_UIPanelAlpha.alpha = 1f;
            LeanTween.value(gameObject, (alpha) => { _UIPanelAlpha.alpha = alpha; }, 1f, gAlphaOut, gAlphaTime);
		}
		
		if(_DialogMoveOutScaleFlag)
		{
            // Starts only after _ContentMoveTime (0.15s) has passed.
            LeanTween.scaleY(gameObject, 0f, gVerticalScaleTime).setDelay(_ContentMoveTime);
		}
	}
	
}
