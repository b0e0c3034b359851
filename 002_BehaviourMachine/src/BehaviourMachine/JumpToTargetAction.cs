/*
 * Moves the character in a timed arc toward a target point and sends a finish event when the arc
 * time is reached. OnEnable fixes the start and end points, and each Update on the master client
 * places the character along the arc.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/")]
    public class JumpToTargetAction : CharacterAction
    {
		public Transform _target = null;
		public FsmEvent _onFinish;
        public AniCurve _aniCurve;
		public float _height;	//ジャンプの高さ
		public float _time;	//ジャンプの時間
		public float _maxMoveX;	//ターゲットが遠い時に強制的に移動する最大距離
		private GameObject _GoSkeleton;
		private float _CurTime = 0;
        private Vector3 _V3Target;	//ターゲット座標
        private Vector3 _V3Start;	//出発地点

        //ノード初期化
        public JumpToTargetAction() : base()
        {
		}

		//ノードの初期化
		public override void Awake()
		{
			base.Awake();
		}

		//アクティベートされる度実行
		public override void OnEnable()
		{
			base.OnEnable();
			if (character.skeletonAnimation != null) _GoSkeleton = character.skeletonAnimation.gameObject;
			// The inspector target wins; only when it is unset does the enemy's current target get
			// used.
			if(_target == null) _target = enemy._target.transform;
			this._V3Target = _target.position;
            Vector3 toTarget = this._V3Target - character.transform.position;
            // Caps horizontal reach. For example, with _maxMoveX 3, the character at x=0 facing 1
            // and the target at x=10, the end x becomes 3. The cap follows _direction, not the
            // side the target is on, and a value of 0 turns the cap off.
            if (_maxMoveX != 0 && _maxMoveX < Math.Abs(toTarget.x))
                this._V3Target.x = (character.transform.position.x + _maxMoveX * character._direction);

            this._V3Start = character.transform.position;
			this._CurTime = 0;
		}

		//更新時実行
		public override Status Update()
		{
			if (!PhotonNetwork.isMasterClient) return Status.Running;
			// Clamping here lets the exact equality check below succeed once the elapsed time
			// passes _time.
			if (_CurTime > _time) _CurTime = _time;

			Vector3 position = Vector3.zero;
			// The fraction _CurTime/_time drives both the ground position and the curve-scaled
			// height, so they stay in step from 0 to 1.
			position = Vector3.Lerp(this._V3Start, this._V3Target, this._CurTime / this._time);
			character.transform.position = position;
			character._height = _aniCurve._Curve.Evaluate(this._CurTime / this._time) * _height;
			character._isJump = true;

			if (_CurTime == _time)
			{
				if(!_onFinish.isNone)
				{
					character._isJump = false;
					tree.SendEvent(_onFinish.id);
				}
			}

			_CurTime += Time.deltaTime;
			// Success is returned on every frame, and the arc moves on through later Update calls.
			return Status.Success;
		}
	}
}
