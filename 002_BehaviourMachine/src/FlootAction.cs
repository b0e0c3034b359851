/*
 * Once more than delay seconds have passed, moves _attackEffect to the target's world position,
 * activates it and sends _onFinish to the tree. Only the master acts.
 */
using BehaviourMachine;
using UnityEngine;

[NodeInfo(
	category = "Extends/Action/"
)]
public class FlootAction : CharacterAction
{
	public Transform _target;
	public float delay;
	private float _timer;
	public FsmEvent _onFinish;
	public GameObject _attackEffect;
	private bool succece;

	public FlootAction()
	{
	}

	public override void OnEnable ()
	{
		base.OnEnable();
		// With no target at enable, the timer and flag keep their current values, and Update looks
		// the target up again later.
		if(enemy._target == null){ return ;}
		_target = enemy._target.transform;
		_timer = 0.0f;
		succece = false;
	}
	public override void OnDisable()
	{
		_timer = 0.0f;
		succece = false;
	}
	
	public override Status Update()
	{
		if(!PhotonNetwork.isMasterClient || succece)
		{
			return Status.Running;
		}
		
		// The comparison is strict, so a delay of 0 fires on the second tick, since the first tick
		// only adds time.
		if(delay < _timer)
		{
			if(_target == null)
			{
				if(enemy._target == null){ return Status.Running; }
				_target = enemy._target.transform;
			}
			var pos_x = _target.position.x;
			var pos_y = _target.position.y;
			var pos_z = _target.position.z;

			_attackEffect.transform.SetPositionX(pos_x);
			_attackEffect.transform.SetPositionY(pos_y);
			_attackEffect.transform.SetPositionZ(pos_z);

			_attackEffect.SetActive(true);

			// Nothing here stops the timer once it passes delay, so this branch repeats, resending
			// _onFinish on every later tick.
			tree.SendEvent(_onFinish.id);
			
			return Status.Running;
		}
		else
		{
			_timer += Time.deltaTime;
		}

		return Status.Running;
	}
}
