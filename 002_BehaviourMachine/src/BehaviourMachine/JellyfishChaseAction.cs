/*
 * Drifts the enemy toward a world point built from two random integers picked on enable, and sends
 * success whenever the enemy has no target.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {

[NodeInfo(
	category = "Character/"
	)]
public class JellyfishChaseAction : CharacterAction
{
	public Easing.EasingType easingType = Easing.EasingType.easeInSine;
	public FsmEvent success;
	float speed;
	int randX;
	int randZ;
	
	public override void OnEnable ()
	{
		base.OnEnable();
		speed = enemy._walkSpeed;
		// Integer Range(-2,2) yields -2 to 1, and the point is (randX, randZ, randZ), so its y and
		// z are the same value.
		randX = Random.Range (-2, 2);
		randZ = Random.Range (-2, 2);
	}
	
	public override Status Update ()
	{
		if (null == enemy._target)
						tree.SendEvent (success.id);
						
		if (null != enemy._target) {
			Vector3 pos = new Vector3 (randX, randZ, randZ);

			// The step is walk speed scaled by the motion speed ratio and frame time, and
			// MoveTowards never goes past the point.
			float moveSpeed = speed * enemy.motionSpeedRatio.Base * Time.deltaTime;
			enemy.transform.position = Vector3.MoveTowards (enemy.transform.position, pos, moveSpeed);
	
		}
		return Status.Running;
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();
		
	}
}

}
