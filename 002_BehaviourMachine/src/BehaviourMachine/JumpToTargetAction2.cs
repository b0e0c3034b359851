/*
 * Moves the character in a timed arc toward either the enemy's current target or the farthest
 * player, then sends a finish event once the arc time is reached. OnEnable picks the target and
 * records the start and end points. Update on the master client interpolates position and
 * curve-scaled height. SelectRangePlayer scans the battle's player list and falls back to the
 * first object tagged "Player".
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/")]
    public class JumpToTargetAction2 : CharacterAction
    {
		public Transform _target = null;
		public FsmEvent _onFinish;
        public AniCurve _aniCurve;
		public float _height;	//ジャンプの高さ
		public float _time;	//ジャンプの時間
		private GameObject _GoSkeleton;
		private float _CurTime = 0;
        private Vector3 _V3Target;	//ターゲット座標
        private Vector3 _V3Start;	//出発地点
		/// <summary>
		/// When true, the jump aims at the player farthest from this enemy instead of the enemy's
		/// own target.
		/// </summary>
		public bool _targetDistand;

        //ノード初期化
        public JumpToTargetAction2() : base()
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

			// The farthest-player path replaces _target on each activation. The other path
			// overwrites it from the enemy's target.
			if (_targetDistand)
				SelectRangePlayer();
			else
			{
				// Returning early keeps the character at its current position for this activation.
				if (enemy._target == null)
				{
					this._V3Start = character.transform.position;
					this._V3Target = this._V3Start;
					this._CurTime = 0;
					return;
				}
				_target = enemy._target.transform;
			}
			// This is reached only on the farthest-player path when no player was found. Start,
			// target and time are then left as they were at the end of the previous activation.
			if(_target == null)
				return;

			this._V3Target = _target.position;
            this._V3Start = character.transform.position;
			this._CurTime = 0;
		}

		//更新時実行
		public override Status Update()
		{
			if (!PhotonNetwork.isMasterClient) return Status.Running;
			if (_CurTime > _time) _CurTime = _time;

			Vector3 position = Vector3.zero;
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
			return Status.Success;
		}

		/// <summary>
		/// Keeps the largest distance seen so far, so on ties the earlier list entry stays. For
		/// example, with players at distances 4, 9 and 9, the one at 9 listed first is chosen. Null
		/// entries are skipped.
		/// </summary>
		protected void SelectRangePlayer()
		{
			float range = 0.0f;
			GameObject target = null;
			
			// Distances are measured from the enemy's transform, not from character.
			Vector3 charpos = enemy.transform.position;
			
			if (BattleCharacterList.players.Count > 0)
			{
				foreach (PlayerCharacter pc in BattleCharacterList.players)
				{
					if(pc == null)
						continue;
					if (target == null)
					{
						target = pc.gameObject;
						range = Vector3.Distance(charpos, target.transform.position);
						continue;
					}
					float tmp_range = Vector3.Distance(charpos, pc.gameObject.transform.position);
					if (tmp_range > range)
					{
						target = pc.gameObject;
						range = Vector3.Distance(charpos, target.transform.position);
					}
				}
			}
			
			_target = target != null ? target.transform : null;
			if (_target == null)
			{
				// The tag lookup runs only when the list is empty or holds only null entries.
				GameObject playerObject = GameObject.FindWithTag("Player");
				if (playerObject != null)
				{
					_target = playerObject.gameObject.transform;
				}
			}
		}
	}
}
