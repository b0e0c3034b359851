/*
 * Dashes the character horizontally over _time seconds, reaching up to _distance from its start
 * position. The animation curve shapes progress along the way. OnEnable records the start position
 * and chooses a direction: a player uses its facing, and an enemy heads toward its target. After
 * _time has elapsed, the character stays where the last move put it, and the node keeps returning
 * Running.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/"
		)
	]
	public class DashAction : CharacterAction
	{
		private Vector3 _V3StartPos;
		private Vector3 _V3Dir;
		public float _time;
		public float _distance;
		public Transform _target;
		public FsmEvent onFinish;
		private float _CurTime = 0;
		public AniCurve aniCurve;
		private AnimationControl animationControl;

		public DashAction() : base () {

		}

		public override void Awake()
		{
			base.Awake();
		}
		
		public override void OnEnable ()
		{
			base.OnEnable();
			if ( animationControl == null ) {
				animationControl = character.GetComponent<AnimationControl>();
			}
			_V3StartPos = character.transform.position;
			_CurTime = 0;
			
			if ( character is PlayerCharacter ) {
				PlayerCharacter pc = character as PlayerCharacter;
				if ( pc._direction == 1 ) { _V3Dir = Vector3.right; }
				else { _V3Dir = Vector3.left; }
			} else {
			if( enemy._target.transform.position.x < character.transform.position.x )
				{
					_V3Dir = Vector3.left;
				}
				else
				{
					_V3Dir = Vector3.right;
				}
			}

		}
		
		public override Status Update()
		{

			// Non-master clients with networked enemies skip movement entirely.
			if( !PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled )
			{
				return Status.Running;
			}

			_CurTime += Time.deltaTime;

			// 終了チェック
			if( _CurTime >= _time )
			{
			}
			else
			{
				// With _time 0.5, _distance 4 and a curve value of 0.5 at 0.25 s, the character
				// sits 2 units from its start.
				character.transform.position = _V3StartPos + _V3Dir * aniCurve._Curve.Evaluate(_CurTime / _time) * _distance;
			}

			return Status.Running;
		}
	}//DashAction class
}//BehaviourMachine namespace
