using BehaviourMachine;

namespace BehaviourMachine {

/// <summary>
/// Sends an event when an Animation has finished playing its last animation.
/// If the Animation is a looping animation, this event will never be sent, and the the action will return always a Failure status.
/// </summary>
[NodeInfo(
	category = "Extends/Condition/Animation/",
	icon = "Animation"
	)]
public class IsAnimationEnd : ConditionNode
{

	/// <summary>
	/// The animation.
	/// </summary>
	public UnityEngine.Animation _Animation;
	
	public override void  Awake ()
	{
		base.Awake ();
		if(null == _Animation)
		{
			// The animation is searched for through the tree's parents, here and again each tick
			// while still missing.
			_Animation = tree.transform.GetComponentFromParent<UnityEngine.Animation>();
		}		
	}
	
	/// <summary>
	/// The action update event.
	/// </summary>
	public override Status Update ()
	{
		if(null == _Animation)
		{
			_Animation = tree.transform.GetComponentFromParent<UnityEngine.Animation>();
		}
		// Error if game object or animation is null.
		if (null == _Animation)
				return Status.Error;
		
		// Failure if the animation it is still playing.
		if(_Animation.isPlaying) 
			return Status.Failure;
		
		// Returns success if the condition is meet and an event was set.
		if (onSuccess.id != FsmEvent.Null.id) {
			// The event goes to the root of the owner, not to the local state.
			owner.root.SendEvent(onSuccess.id);
		}
		
		//We are done
		return Status.Success;
	}
}

}
