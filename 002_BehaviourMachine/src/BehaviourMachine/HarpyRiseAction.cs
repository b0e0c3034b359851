/*
 * Starts a one-shot rise. It tweens the enemy's local x by move.x in its facing direction over
 * time.x. It also tweens the skeleton's height from its current value to move.y over time.y, and
 * sends onSuccess when that height tween completes. OnDisable cancels the tweens and restores
 * height sync.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {

[NodeInfo(
	category = "Extends/Action/", 
	icon = "Animation",
	description = "T"
	)]
public class HarpyRiseAction : CharacterAction
{
	public bool isSentEventOnlyMaster;
	public bool isMovedOnlyMaster;
	
	[VariableInfo(
		requiredField = false,
		nullLabel = "Don't Send",
		tooltip = "Event to send to the root parent when the condition is met")]
	public FsmEvent onSuccess;

	public Vector2 time;
	public Vector2 move;
	public LeanTweenType xLeanTweenType;
	public LeanTweenType yLeanTweenType;
	bool isRunAlready;
	string stateName;
	

	public override void Reset()
	{
		base.Reset();
		onSuccess = new FsmEvent();
		time = Vector2.zero;
		move = Vector2.zero;
	}

	public override void OnEnable ()
	{
		base.OnEnable ();
		isRunAlready = false;
	}

	public override void OnDisable ()
	{
		// _isJump stays set when move.y is above zero, so an enemy left in the air is still
		// treated as jumping.
		if (isRunAlready)
			LeanTween.cancel (enemy.gameObject);
		if (move.y <= 0)
			enemy._isJump = false;
		enemy._isHeightSynchro = true;
	}
	
	/// <summary>
	/// The action update event.
	/// </summary>
	public override Status Update ()
	{
		if (isRunAlready)
			return Status.Running;
		
		stateName=tree.stateName;
		
		base.Update ();
		
		// isRunAlready is set only after these checks, so a frame that returns early here, on a
		// client or while paused, retries on the next tick.
		if(isMovedOnlyMaster && null != enemy && !PhotonNetwork.isMasterClient)
			return Status.Running;

		if (enemy.IsPausing() || battleChara._stopMove) {
						return Status.Running;
				}

		{
			// Existing tweens on the enemy are cancelled so they do not fight the new moves.
			if (LeanTween.isTweening (enemy.gameObject))
				LeanTween.cancel (enemy.gameObject);
		}


		isRunAlready = true;
		
		enemy._isJump = true;
		enemy._isHeightSynchro = false;
		
		float prev_x = enemy.gameObject.transform.localPosition.x;
		LeanTween.moveLocalX (enemy.gameObject, prev_x + move.x * enemy._direction, time.x).setEase (xLeanTweenType);
		
		float skeletonY = enemy.skeletonAnimation.transform.localPosition.y;
		// UpdateHaight writes both _height and the skeleton's local y, because height sync is
		// switched off during the rise.
		LeanTween.value (enemy.gameObject, UpdateHaight, skeletonY, move.y, time.y)
			.setEase (yLeanTweenType)
			.setOnComplete (SendFsmEvent);
		
		
		return Status.Running;
	}
	
	public void UpdateHaight (float val)
	{
		enemy._height = val;
		enemy.skeletonAnimation.transform.SetLocalPositionY (val);

	}
	
	public void SendFsmEvent ()
	{
		// The completion callback can run after the enemy is gone or inactive, and then it sends
		// nothing.
		if(null == enemy || !enemy.gameObject.activeSelf) return;
		if (isSentEventOnlyMaster && !PhotonNetwork.isMasterClient)
						return;
		
		tree.fsm.SendEvent (onSuccess.id);


	}

}

}
