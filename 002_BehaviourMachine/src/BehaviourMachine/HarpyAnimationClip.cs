/*
 * Plays one of three clips for a flying enemy: the normal clip, or a front or back clip chosen by
 * whether its last horizontal move agrees with its facing. A new clip is picked only after the
 * previous one has finished. backPositionX is refreshed on every tick, so each choice sees one
 * frame of motion.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
[NodeInfo(
	category = "Extends/Animation/",
	icon = "Animation",
	description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
	url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
public class HarpyAnimationClip : PlayAnimationClip
{
    [VariableInfo(
    requiredField = false, 
    nullLabel = "Default Animation",
    tooltip = "You can play a specific animation by name"
    )]
    public StringVar nomalAnimationName;
	
	[VariableInfo(
		requiredField = false, 
		nullLabel = "Default Animation", 
		tooltip = "You can play a specific animation by name"
		)]
	public StringVar frontAnimationName;
	
	[VariableInfo(
		requiredField = false, 
		nullLabel = "Default Animation", 
		tooltip = "You can play a specific animation by name"
		)]
	public StringVar backAnimationName;

	float backPositionX;
	bool isPlaying;
    /// <summary>
    /// Initialize animation.
    /// </summary>
    public override void OnEnable ()
    {
        base.OnEnable ();
        // Starts from the normal clip and stores the current x, so the first movement check
        // measures from here.
        animationName=nomalAnimationName;
		backPositionX=enemy.transform.position.x;
		isPlaying=false;
    }
    /// <summary>
    /// The action behaviour.
    /// </summary>
    public override Status Update ()
	{
		if(IsPlaying()){
			backPositionX=enemy.transform.position.x;
			return Status.Running;
		}
		
		// isPlaying is set once the base class reports Success, so the node keeps returning
		// Running until the clip's normalized time reaches 1.
		animationName=SelectAnimation();
        Status ret = base.Update ();
		
		backPositionX=enemy.transform.position.x;

        // Run if the current animation is played
        if(ret == Status.Success){
            isPlaying=true;
            return Status.Running;
        }
        return ret;
	}
	
	bool IsPlaying(){
		// _state comes from the base class; when it is missing, or no clip has started, this
		// reports not playing.
		if(null!=_state&&isPlaying){
			if(_state.normalizedTime<1.0f){
				return true;
			}else{
				isPlaying=false;
			}
		}
		return false;
	}
	
	StringVar SelectAnimation(){
		if(null==enemy._target){
			return nomalAnimationName;
		}
		// With no target, or no change in x since the last tick, the normal clip is used.
		float lastMoveVec=enemy.transform.position.x-backPositionX;
		if(0==lastMoveVec){
			return nomalAnimationName;
		}
		
		float targetVec=enemy._target.transform.position.x-enemy.transform.position.x;
		// Both target sides choose the same way: moving along _direction gives front and moving
		// against it gives back. For example, _direction 1 with x going from 2.0 to 1.8 gives
		// back.
		if(targetVec>=0f){
			if(lastMoveVec<0f){
				if(enemy._direction>=0){
					return backAnimationName;
				}else{
					return frontAnimationName;
				}
			}else{
				if(enemy._direction>=0){
					return frontAnimationName;
				}else{
					return backAnimationName;
				}
			}
		}
		else{
			if(lastMoveVec<0f){
				if(enemy._direction>=0){
					return backAnimationName;
				}else{
					return frontAnimationName;
				}
			}else{
				if(enemy._direction>=0){
					return frontAnimationName;
				}else{
					return backAnimationName;
				}
			}
		}
	}
}

}
