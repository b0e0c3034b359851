/*
 * Performs a single tweened jump with LeanTween and reports success only after the state machine
 * has moved on. Update runs Jump once per activation, because OnEnable clears _run_already, and it
 * always returns Running. Jump tweens height up and then down to 0, tweens local x in the facing
 * direction, and optionally drifts y and z. When the fall ends it waits until the FSM leaves the
 * state that started the jump before sending onSuccess. An active JumpActionParam on the battle
 * character overrides the jump values once and is then marked inactive.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BehaviourMachine {
	   [NodeInfo(category = "Extends/Action/", 
	             icon = "Animation", 
	             description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played", 
	             url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html")]
	public class ManualTimeJumpAction : CharacterAction {
	       #region Fields

	       [VariableInfo(requiredField = false, 
	             nullLabel = "Don't Send",
		     tooltip = "Event to send to the root parent when the condition is met")]
	       public FsmEvent onSuccess;	  
	       public GameObject character_gameobject;
	       public GameObject skeleton_gameobject; 	       
	       public Transform character_transform = null;
	       public Transform skeleton_transform = null; 
	       public float _move_z=0;           
	       private bool _run_already = false;
               /// <summary>
               /// The state name at the moment of the jump. SendFinishEvent waits until the FSM's
               /// enabled state no longer has this name.
               /// </summary>
               private string _check_state_name;

               /// <summary>
               /// _time sets the base duration. The rise takes _time×upTimeOffset and the sideways
               /// move takes _time×moveSideTimeOffset.
               /// </summary>
               public float _time = 0.6f;
               public float _jump_y = 2.4f;
               public float _move_x = 3.0f;
               public float upTimeOffset = 1.0f;
               public float moveSideTimeOffset = 1.0f;
	       /// <summary>
	       /// When true, the height tween also moves the skeleton's local y, and _isHeightSynchro
	       /// is switched off for the length of the jump.
	       /// </summary>
	       public bool  _NoSynchroHeight = true;
               private float _delay = 0;        
	      

	       #endregion


	       //constructor
	public ManualTimeJumpAction() : base() { }

	//アクティベートされる度実行
	public override void OnEnable()
	{
		base.OnEnable();
               _run_already = false;
        }


	//update and return Status
	public override BehaviourMachine.Status Update()
	{
                // This guard makes the jump start only once per activation, even though Update
                // keeps being called while the node is Running.
                if(!_run_already)
		{
		       // Players move their seed object, and other characters move their own transform.
		       if(character_transform==null){ 
                              if(isPlayer){
			              character_transform = player.seed.transform;
                              }else{
			              character_transform = character.transform;
                              }
                       }
		       if(character == null){
	                        SetCharacterComponent();
		       }      
		       if(character_gameobject==null){ 
                              if(isPlayer){
			              character_gameobject = player.seed.gameObject;
                              }else{
			              character_gameobject = character.gameObject;
                              }
                       }
       		       // Both skeleton references are refilled from the first SkeletonAnimation found
       		       // under the character, if one exists.
       		       if ((skeleton_gameobject == null || skeleton_transform == null)) { 
			       var skeleton = character.gameObject.GetComponentInChildren<SkeletonAnimation>();
                               if (skeleton)
			       {
				       skeleton_gameobject = skeleton.gameObject;
				       skeleton_transform = skeleton.transform;
       			       }
		       }   
                       // Existing tweens on this object are cancelled so that an earlier jump
                       // cannot keep pushing height or x against the new one.
                       if ( LeanTween.isTweening(character_gameobject) ){
                              LeanTween.cancel(character_gameobject);
                       }

                       //ジャンプ
		       Jump();			       
                }
	
		
		return Status.Running;
	}


       void Jump()
       {

		this._check_state_name = tree.stateName;

               float time = this._time;
               float jump_y = this._jump_y;
               float move_x = this._move_x;
               float move_z = this._move_z;

	       JumpActionParam jump_param = null;
	       if(this.battleChara!=null){
	               jump_param = this.battleChara._BaseFsmEvents._JumpActionParam;
               }

	       // The override is used once: clearing _active sends the next jump back to this node's
	       // own fields unless it is re-armed.
	       if(jump_param!=null){
		       if(jump_param._active){
			              time = jump_param._time;
				      jump_y = jump_param._jump_y;
				      move_x = jump_param._move_x;
				      move_z = jump_param._move_z;
				      jump_param._active = false;
		       }
               }

                character._isJump = true;
                if(_NoSynchroHeight){ 
	                character._isHeightSynchro = false;  
		}


		// Worked numbers: origin y 0 with jump_y 2.4 gives a peak of 2.4 and rise and fall times
		// of 0.6 each, with _time 0.6. With origin y 0.6 the peak is 3.0 and the fall takes
		// 0.6×√(3.0/2.4)≈0.67, because the fall goes all the way down to 0.
		Vector3 origin_pos = skeleton_transform.localPosition;
		float dist_y = origin_pos.y + jump_y;

		float up_time  = time * this.upTimeOffset;
		float fall_down_time = up_time * Mathf.Sqrt(dist_y / jump_y);

                // The fall tween is created only when the rise completes, so the two height phases
                // run one after the other.
                LeanTween.value( character_gameobject, updateHaight, origin_pos.y, dist_y, up_time).setDelay(_delay).setEase(LeanTweenType.easeOutQuad).setOnComplete(
                    ()=>{                               
                        LeanTween.value( character_gameobject, updateHaight, dist_y, 0, fall_down_time).setEase(LeanTweenType.easeInQuad).setOnComplete(
			    ()=> { 
				    character._isJump = false;
				    if(_NoSynchroHeight){ 
					    character._isHeightSynchro = true;
				    }	
				    // Unity cannot start a coroutine on an inactive GameObject, so no finish event
				    // is sent if the character was deactivated mid-jump.
				    if( character_gameobject.activeSelf ) {
					    character.StartCoroutine(SendFinishEvent());
				    }	
			    }	
                        );
                    }
                );


		Vector3 pos = character_transform.localPosition;

		// For example, local x 5 with move_x 3 ends at 8 when facing right and at 2 otherwise.
		float move_x_dest = character._direction > 0 ? pos.x + move_x : pos.x - move_x;

		float move_x_time = time * this.moveSideTimeOffset;

		uint id = 7743;

 		LeanTween.moveLocalX(character_gameobject,move_x_dest,move_x_time).setDelay(_delay).setEase(LeanTweenType.easeOutQuad).setId(id);

		if (move_z != 0) {
                        float prev_val = 0;; 
                        // Each tick adds the change since the previous value to both local y and
                        // local z. For example, values 0, 0.5 and 1.0 add 0.5 each time, so the
                        // total equals move_z.
                        LeanTween.value( character_gameobject, (val)=> { 
                                float plus = val - prev_val;
				character_transform.localPosition += new Vector3( 0, plus,plus);
                                prev_val = val;
                        }, 0, move_z, move_x_time).setDelay(_delay);
                }       


		// The flag is set only after every tween has been scheduled.
		this._run_already = true;
       }


       /// <summary>
       /// The callback for both height tweens. It always writes character._height and moves the
       /// skeleton only when _NoSynchroHeight is true.
       /// </summary>
       public void updateHaight(float val) 
       {
		character._height = val;
		if(_NoSynchroHeight){ 
		        character.skeletonAnimation.transform.SetLocalPositionY(val);
	        }
       }

       private IEnumerator  SendFinishEvent()
       {		
	       // Checks once per frame. If the state never changes, the event is never sent.
	       while (this._check_state_name.Equals(this.tree.fsm.enabledState.stateName))
	       {
		       yield return null;
	       }
	       if (onSuccess != null)
	       {
		       tree.fsm.SendEvent(onSuccess.id);
	       }
       }
}
}
