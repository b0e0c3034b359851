/*
 * On the master, sends positive when the enemy is within range of a movable-area edge and faces
 * away from that edge, toward the centre. Setting check_reverse inverts the facing test. In every
 * other case it sends negative. The area bounds are cached in OnEnable.
 */
using BehaviourMachine;
using UnityEngine;

[NodeInfo(
	category = "Extends/Enemy/"
)]
public class GetupFlee : CharacterAction
{
	public float max_range = 10.0f;
	public float min_range = 10.0f;
	private Rect enemyMovableRect;
	private float MAXrect;
	private float MINrect;

	private Transform _target;
	public FsmEvent positive;
	public FsmEvent negative;
	public bool check_reverse;

	public GetupFlee()
	{
	}
	public override void OnEnable()
	{
		base.OnEnable();
		enemyMovableRect = this.character.movableRect;
		MAXrect = enemyMovableRect.xMax;
		MINrect = enemyMovableRect.xMin;
	}

	public override Status Update()
	{		
		// ホストでなければ
		if( !PhotonNetwork.isMasterClient )
		{		
			return Status.Running;
		}
		
		Status re = base.Update();
		
		CheckRenge();
		
		return re;
	}

	protected virtual void CheckRenge()
	{
		if(!PhotonNetwork.isMasterClient){ return ;}
		FsmEvent a = negative;
		_target = enemy.transform;
		// With check_reverse false, xMin 0, min_range 10, the enemy at x 5 and facing 1, the
		// condition holds and positive is sent.
		if(_target.transform.position.x < MINrect + min_range && !(character._direction == -1) ^ check_reverse){
			a = positive;
		}else if(_target.transform.position.x > MAXrect - max_range && character._direction == -1 ^ check_reverse){
			a = positive;
		}
		// One event is sent on every master tick, whichever outcome applies.
		owner.root.SendEvent(a.id);	
	}
}
