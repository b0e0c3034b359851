/*
 * Shows a bobbing arrow above the local player. Awake sets the static instance and hides the
 * arrow, and OnDestroy clears it. SetPlayerSeed waits until the local player exists, attaches the
 * world-link to it, resets the arrow and starts a ping-pong tween on local Y. UnsetPlayerSeed
 * cancels the tween and hides the arrow. OnValidate lets the inspector flag _resetTweenMove
 * restart the tween with the current settings.
 */
using UnityEngine;

public class PlayerArrow : LordaVik
{
	public static PlayerArrow instance;

	[SerializeField]
	GameObject _ArrowObj;
	[SerializeField]
	LinkUIToWorld _LinkUIToWorld;
	[SerializeField]
	float _moveY;
	[SerializeField]
	float _moveSpeed;
	[SerializeField]
	LeanTweenType _moveTweenType;
	public bool _resetTweenMove;
	public bool _usePingpong = true;


	void Awake()
	{
		instance = this;
		_ArrowObj.SetActive(false);
		// Places the linked UI three world units above its target.
		_LinkUIToWorld._V2WorldOffset = new Vector2(0f, 3f);
	}

	void OnDestroy()
	{
		if(instance == this){
			instance = null;
		}
	}

	public void SetPlayerSeed()
	{
		CoroutineExtensions.WaitThenCallbackRoutine(this, () => PlayerCharacter.LocalPlayer != null, () => {
			_LinkUIToWorld._TraLinkWorldTarget = PlayerCharacter.LocalPlayer.actualTransform;
			// Toggling enabled runs the component's disable and enable handling again for the new
			// target.
			_LinkUIToWorld.enabled = false;
			_LinkUIToWorld.enabled = true;
			_ArrowObj.SetActive(true);
			_ArrowObj.transform.localPosition = Vector3.zero;
			_ArrowObj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
			
			// Cancelling first keeps repeated calls from stacking tweens on the arrow.
			if(LeanTween.isTweening(_ArrowObj)){
				LeanTween.cancel(_ArrowObj);
			}
			LeanTween.moveLocalY(_ArrowObj, _moveY, _moveSpeed).setLoopPingPong().setEase(_moveTweenType);
		});
	}

	public void UnsetPlayerSeed()
	{
		LeanTween.cancel(_ArrowObj);
		
		_LinkUIToWorld._TraLinkWorldTarget = null;
		_ArrowObj.SetActive(false);
	}

	void OnValidate()
	{
		if(_resetTweenMove){
			LeanTween.cancel(_ArrowObj);
			_ArrowObj.transform.localPosition = Vector3.zero;
			_ArrowObj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
			LTDescr arrowTween = LeanTween.moveLocalY(_ArrowObj, _moveY, _moveSpeed).setEase(_moveTweenType);
			if(_usePingpong){
				arrowTween.setLoopPingPong();
			}else{
				arrowTween.setLoopClamp();
			}
			// Clearing the flag makes it act as a one-shot inspector button.
			_resetTweenMove = false;
		}
	}
}
