/*
 * Jumps the character from where it stood on enable to the monster events' jump target over _time
 * seconds. Position is lerped linearly, and height comes from an animation curve scaled by
 * _height. Only the master client advances it; at the end it clears the jump flag and sends
 * _onFinish, if one is set.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/"
	)]
	public class RedDragonJumpAction : CharacterAction
	{
		public MonsterEvents _events;

		public Transform _target;
		public float _height;
		public float _time;
		public float _minMoveX;
		public FsmEvent _onFinish;
		public AniCurve _aniCurve;
		private GameObject _GoSkeleton;

		private float _CurTime;
		private Vector3 _V3Target;
		private Vector3 _V3Start;

		public override void Awake()
		{
			base.Awake();
		}


		public override void OnEnable()
		{
			base.OnEnable();

			if(character.skeletonAnimation != null)
			{
				_GoSkeleton = character.skeletonAnimation.gameObject;
			}

			if (_events == null)
				_events = enemy._MonsterEvents;

			_V3Target = _events._Jumptarget;

			if (_minMoveX != 0) 
			{
				// Compares world x, not distance from the start. Example: facing right with
				// _minMoveX 3 and target x 1 gives x 3; facing left with target x -1 gives -3.
				if(character._direction == 1 && _V3Target.x < _minMoveX)
				{
					_V3Target.x = _minMoveX;
				}
				if(character._direction == -1 && _V3Target.x > -_minMoveX)
				{
					_V3Target.x = -_minMoveX;
				}
			}

			_V3Start = character.transform.position;
			_CurTime = 0;
		}
		
		public override Status Update()
		{
			if(PhotonNetwork.isMasterClient == false)
				return Status.Running;

			// Clamping makes the last frame land exactly on the target, so the equality check
			// below can fire.
			if(_CurTime > _time)
			{
				_CurTime = _time;
			}
			Vector3 _V3Cur = Vector3.zero;

			_V3Cur = Vector3.Lerp(_V3Start, _V3Target, _CurTime / _time);
			character.transform.position = _V3Cur;
			
			character._height = _aniCurve._Curve.Evaluate(_CurTime / _time) * _height;

			if(character._height > 0)
				character._isJump = true;

			if(_CurTime == _time)
			{
				if(!_onFinish.isNone)
				{
					character._isJump = false;
					tree.SendEvent(_onFinish.id);
				}
			}

			_CurTime += Time.deltaTime;
			
			return Status.Success;
		}
	}

}
