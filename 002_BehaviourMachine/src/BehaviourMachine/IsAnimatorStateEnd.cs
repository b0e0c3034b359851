using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {

/// <summary>
/// Sends an event when the Animator is in the given state of its base layer and has reached the given normalized time.
/// </summary>
[NodeInfo(
	category = "Extends/Condition/Animation/",
	icon = "Animation"
	)]
public class IsAnimatorStateEnd : ConditionNode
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
	public float endNormalizedTime=1.0f;
	public override void Awake()
	{
		// gameObject falls back to self only when the Inspector leaves it unset.
		if (gameObject == null || gameObject.isNone) gameObject = new ConcreteGameObjectVar(self);
		// Get the Animation if the game object was set. This avoids a call to GetComponent at every frame.
		if (animator == null)
			animator = (gameObject.Value != null)? gameObject.Value.GetComponent<Animator>():null;
	}
	
	/// <summary>
	/// Initialized.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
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
		
		if (checkStateNameHash == 0 && !string.IsNullOrEmpty(checkStateName))
		{
			checkStateNameHash = Animator.StringToHash("Base Layer." + checkStateName);
		}

		var currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
		// Fails until both the state matches and normalizedTime reaches the target; with the
		// default 1.0 that is the end of the first loop.
		if (currentAnimatorStateInfo.fullPathHash != checkStateNameHash || currentAnimatorStateInfo.normalizedTime < endNormalizedTime)
		{
			return Status.Failure;
		}

		
		// Returns success if the condition is meet and an event was set.
		if (onSuccess.id != FsmEvent.Null.id) {
			owner.root.SendEvent(onSuccess.id);
		}
		
		return Status.Success;
	}
}//class

}
