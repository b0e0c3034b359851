/*
 * Performs one jump per enable. On the first tick it resolves the character, body and skeleton
 * objects, cancels running tweens and starts the jump tweens. The skeleton height rises with
 * ease-out and then falls to 0, the body slides along x in the facing direction, and an optional z
 * drift runs alongside. After landing, a coroutine sends onSuccess once the state machine has left
 * the state it jumped from. An active JumpActionParam on the character overrides the Inspector
 * values for a single jump.
 */
using System.Collections;
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {

[NodeInfo(
	category = "Extends/Action/",
	icon = "Animation",
	description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
	url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
public class JumpAction : CharacterAction
{
	[VariableInfo(
		requiredField = false,
		nullLabel = "Don't Send",
		tooltip = "Event to send to the root parent when the condition is met")]
	public FsmEvent onSuccess;

	
	public bool _NoSynchroHeight = true;
	public float _time = 0.6f;
	public float _jump_y = 2.4f;
	public float _move_x = 3;
	public float _move_z;
	
	public GameObject character_gameobject;
	public GameObject skeleton_gameobject;
	
	public Transform character_transform;
	public Transform skeleton_transform;
	
	
	bool _run_already;
	
	string _check_state_name;
	float _delay;
	
	public override void OnEnable ()
	{
		base.OnEnable();
		_run_already=false;
	}
	
	public override Status Update()
	{
		if(!_run_already){
			
			if(null == character_transform){
				if(isPlayer){
					// Players move their seed object rather than the character's own transform.
					character_transform = player.seed.transform;
				}else{
					character_transform = character.transform;
				}
			}
			if(null == character){
				SetCharacterComponent();
			}
			if(null == character_gameobject){
				if(isPlayer){
					character_gameobject = player.seed.gameObject;
				}else{
					character_gameobject = character.gameObject;
				}
			}
			if(null == skeleton_gameobject || null == skeleton_transform){
				SkeletonAnimation skeleton = character.gameObject.GetComponentInChildren<SkeletonAnimation>();
				
				if(skeleton){
					skeleton_gameobject = skeleton.gameObject;
					skeleton_transform = skeleton.transform;
				}
			}
			if (LeanTween.isTweening (character_gameobject))
				LeanTween.cancel (character_gameobject);
			
			Jump();
		}
		
		return Status.Running;
	}
	
	
	private void Jump ()
	{

		_check_state_name = tree.stateName ;
		
		float time = _time;
		float jumpY = _jump_y;
		float moveX = _move_x;
		float moveZ = _move_z;
		JumpActionParam jumpActionParam = null;
		if (null != battleChara) {
			jumpActionParam = battleChara._BaseFsmEvents._JumpActionParam;
		}
		
		if (jumpActionParam != null && jumpActionParam._active) {
			time = jumpActionParam._time;
			jumpY = jumpActionParam._jump_y;
			moveX = jumpActionParam._move_x;
			moveZ = jumpActionParam._move_z;
			// The override is used up by clearing _active, so the next jump falls back to this
			// node's fields.
			jumpActionParam._active = false;
		}

		character._isJump = true;
		if (_NoSynchroHeight) {
			character._isHeightSynchro = false;
		}
		
		Vector3 start_pos = skeleton_transform.localPosition;
		
		float dist_y = start_pos.y + jumpY;
		
		float jump_up_time = time * 0.9f;
		
		// dist_y is the absolute peak, so the fall time scales by sqrt(peak / jumpY). For example,
		// time 0.6 and jumpY 2.4 from y 0 give 0.54 s up and 0.54 s down. From y 1.2 the peak is
		// 3.6 and the fall takes about 0.66 s.
		float fall_down_time = jump_up_time * Mathf.Sqrt(dist_y / jumpY);
		
		
		LeanTween.value (character_gameobject, updateHaight, start_pos.y, dist_y, jump_up_time)
			.setDelay (_delay)
			.setEase (LeanTweenType.easeOutQuad)
			.setOnComplete (() => {
			LeanTween.value (character_gameobject, updateHaight, dist_y, 0, fall_down_time)
				.setEase (LeanTweenType.easeInQuad)
				.setOnComplete (() => {
				character._isJump = false;
				if(_NoSynchroHeight){
					character._isHeightSynchro = true;
				}
				if(character_gameobject.activeSelf){
					character.StartCoroutine(SendFinishEvent());
				}
			});
		});
		

		Vector3 character_pos = character_transform.localPosition;
		// The slide lasts time * 2 + 0.7 seconds, which is 1.9 s for the default 0.6, so it goes
		// on after landing.
		LeanTween.moveLocalX (character_gameobject, character._direction > 0 ? character_pos.x + moveX : character_pos.x - moveX,time * 2 + 0.7f)
			.setDelay (_delay)
			.setEase (LeanTweenType.easeOutQuad)
			.setId (7743);
		
		if (moveZ != 0) {
						float prev_val = 0f;
						LeanTween.value (character_gameobject, (float val) => {
								// Only the change since the last value is added, to both y and z,
								// so other movement of the transform during the drift is kept.
								float vec_z = val - prev_val;
								character_transform.localPosition += new Vector3 (0, vec_z, vec_z);
								prev_val = val;
						}, 0, moveZ, time * 2 + 0.7f).setDelay (_delay);
				}
		_run_already=true;
	}
	
	public void updateHaight (float val)
	{
		
		// _height is always updated, but the skeleton is moved only when height sync is off.
		character._height = val;
		
		if(_NoSynchroHeight){
			character.skeletonAnimation.transform.SetLocalPositionY (val);
		}
		
	}
	
	IEnumerator SendFinishEvent ()
	{
		// Waits frame by frame while the active state still has the name captured at jump start,
		// then sends onSuccess.
		while(_check_state_name.Equals(tree.fsm.enabledState.stateName)){
			yield return null;
		}
		tree.fsm.SendEvent (onSuccess.id);
	}

}

}
