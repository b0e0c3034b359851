using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {

/// <summary>
/// Sends an event when the Animator is in the given state of its base layer.
/// </summary>
[NodeInfo(
	category = "Extends/Condition/Animation/",
	icon = "Animation"
	)]
public class IsAnimatorState : ConditionNode
{
	/// <summary>
	/// The Game Object that has the animation component. If it is null this action will use self.
	/// </summary>
	[VariableInfo(
		requiredField = false, 
		nullLabel = "Use Self", 
		tooltip = "The game object that has an Animation component"
		)]
	public GameObjectVar gameObject;
	
	/// <summary>
	/// The animation.
	/// </summary>
	public Animator animator;

	public string checkStateName;


	private int checkStateNameHash;
	public override void Reset()
	{	
		base.Reset();
		// Defaults to the node's own object; Awake resolves the Animator once to avoid a lookup
		// each frame.
		gameObject = new ConcreteGameObjectVar(self);
	}
	
	public override void Awake()
	{	
		base.Awake();
		
		// Get the Animation if the game object was set. This avoids a call to GetComponent at every frame.
		if (animator == null)
			animator = (gameObject.Value != null)? gameObject.Value.GetComponent<Animator>():null;
	}
	
	/// <summary>
	/// The action update event.
	/// </summary>
	public override Status Update()
	{
		// Get the Animation if the game object was set. If there is no animation continue to check the animation at every frame.
		if (animator == null)
			animator = (gameObject.Value != null)? gameObject.Value.GetComponent<Animator>():null;

		if (animator == null)
		{
			return Status.Error;
		}

		// The hash is built once from the base layer path; with an empty name it stays 0 and no
		// state will match.
		if (checkStateNameHash == 0 && !string.IsNullOrEmpty(checkStateName))
		{
			checkStateNameHash = Animator.StringToHash("Base Layer." + checkStateName);
		}

		// Only layer 0 is checked, against the full path "Base Layer.<name>".
		if (animator.GetCurrentAnimatorStateInfo(0).fullPathHash != checkStateNameHash)
		{
			return Status.Failure;
		}
		
		// Returns success if the condition is meet and an event was set.
		if (onSuccess.id != FsmEvent.Null.id) {
			owner.root.SendEvent(onSuccess.id);
		}
		
		return Status.Success;


		
	}//method

}//class

}
