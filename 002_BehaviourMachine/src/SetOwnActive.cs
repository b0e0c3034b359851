/*
 * On entering its animator state, sets the animator's GameObject active or inactive according to
 * the serialized flag.
 */
using UnityEngine;

public class SetOwnActive : StateMachineBehaviour {

	[SerializeField]
	private bool active;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.gameObject.SetActive(active);
	}
}
