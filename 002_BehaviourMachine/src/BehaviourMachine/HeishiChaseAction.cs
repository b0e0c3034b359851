/*
 * A chase variant that treats the hit boxes in checkHitBox as hits while the enemy is not in
 * attack style. It also picks its wait point offset by that style.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
[NodeInfo(
	category = "Character/"
	)]
public class HeishiChaseAction : ChaseAction {
	public HeishiEvents events = null;
	public HitBox[] checkHitBox;
	public GameObject waitStyleOffset;
	public GameObject AtkStyleOffset;

	public override void Awake(){
		base.Awake ();
		if (events == null) {
			events = enemy._MonsterEvents as HeishiEvents;
		}
	}
	protected override bool CheckHitBox(HitBox box){
		if (events == null)
			return base.CheckHitBox (box);
		// The style test sits in the loop condition, so in attack style the list is skipped and
		// the base check decides.
		for (int i = 0; i < checkHitBox.Length && !events.isAtkStyle; i++) {
			if(box == checkHitBox[i])
				return true;
		}
		return base.CheckHitBox (box);
	}
	
	protected override void waitPointSelect(){
		if(events.isAtkStyle)
			waitPointOffset = AtkStyleOffset;
		else
			waitPointOffset = waitStyleOffset;
	}
}

}
