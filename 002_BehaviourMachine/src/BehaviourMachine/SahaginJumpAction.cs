/*
 * Moves an enemy in a timed jump from its current spot to a point set by its target: the ground
 * position is lerped and the height comes from an animation curve. OnEnable fixes the start and
 * end points. Update advances the clock, writes position and height, and sends _onFinish once
 * _time is reached. OnDisable hands height back to the synchronisation that Update turns off each
 * frame.
 */
using BehaviourMachine;
using UnityEngine;
using Spine.Unity;
using System;
using Spine;

namespace BehaviourMachine{
    [NodeInfo(
    category = "Extends/Action/",
    icon = "Animation")]
    /// <summary>
    /// Sahagin用ジャンプアクション.
    /// </summary>
    public class SahaginJumpAction : CharacterAction {

        private GameObject Target = null;
        public FsmEvent _onFinish;
        public AniCurve _aniCurve;
        public float _height;
        public float _time;
        private GameObject _GoSkeleton;
        private float _CurTime;
        private Vector3 _V3Target;
        private Vector3 _V3Start;
        [Tooltip("絶対値")]
        public float move_y = 0.0f;
        [Tooltip("ターゲットに対して画面奥に位置取るか")]
        public bool IsTargetBack = false;
        public GameObject JumpOffset;
        public bool IsSentEventOnlyMaster = false;
        public bool isMovedOnlyMaster_Y = false;
		// Use this for initialization
		public override void Awake () {
            base.Awake();
            // Only the magnitude is kept; IsTargetBack alone decides whether the offset is added
            // or subtracted.
            move_y = Mathf.Abs(move_y);
		}
        public override void OnDisable()
        {
            enemy._isHeightSynchro = true;
        }
        public override void OnEnable()
        {
            base.OnEnable();

            //ターゲットをこの処理をきっかけに取りに行く
            if (enemy.skeletonAnimation != null)
            {
                _GoSkeleton = enemy.skeletonAnimation.gameObject;
            }
            // Non-master clients pick a target here so that enemy._target is set before it is read
            // below.
            if (!PhotonNetwork.isMasterClient) {
                enemy.SelectTarget();
            }
            if (Target != enemy._target)
            {
                Target = enemy._target;
            }
            // The end point takes the target's y and z but JumpOffset's x; e.g. target y 2 with
            // move_y 0.5 lands at y 2.5 when IsTargetBack is set, 1.5 otherwise.
            _V3Target = Target.transform.position;
            _V3Target.x = JumpOffset.transform.position.x;
            if (IsTargetBack)
            {
                _V3Target.y += move_y;
            }
            else
            {
                _V3Target.y -= move_y;
            }

            _V3Start = enemy.transform.position;
            _CurTime = 0.0f;
        }
		public override Status Update () {
            if (_CurTime > _time)
            {
                _CurTime = _time;
            }

            enemy._isHeightSynchro = false;
            if (PhotonNetwork.isMasterClient)
            {
                Move();
                UpdateHaight(_aniCurve._Curve.Evaluate(_CurTime / _time) * _height);
            }
            // Non-master clients with isMovedOnlyMaster_Y set only write height; every other
            // client, master included, reaches the else branch.
            if (isMovedOnlyMaster_Y && !PhotonNetwork.isMasterClient)
            {
                UpdateHaight(_aniCurve._Curve.Evaluate(_CurTime / _time) * _height);
            }
            else {
                Move();
                UpdateHaight(_aniCurve._Curve.Evaluate(_CurTime / _time) * _height);
            }
            enemy._isJump = true;
            //ターゲット先で指定時間立っていたら終了
            if (_CurTime >= _time && !_onFinish.isNone)
            {
                enemy._isJump = false;
                SendFsmEvent();
            }
			_CurTime += Time.deltaTime;

			return Status.Success;
		}

        /// <summary>
        /// Height is stored on the enemy and applied as the skeleton's local y, so the root
        /// transform stays on the ground path.
        /// </summary>
        public void UpdateHaight(float val) {
            enemy._height = val;
            enemy.skeletonAnimation.transform.SetLocalPositionY(val);
        }
        public void SendFsmEvent()
        {
            if (enemy == null)
            {
                return;
            }
            if (!enemy.gameObject.activeSelf)
            {
                return;
            }
            // With IsSentEventOnlyMaster set, only the master client advances the tree.
            if (IsSentEventOnlyMaster && !PhotonNetwork.isMasterClient) {
                return;
            }
            tree.SendEvent(_onFinish.id);
        }
        private void Move() {
            Vector3 v3Ground = Vector3.zero;
            // The clamp in Update keeps the lerp factor within 0 to 1.
            v3Ground = Vector3.Lerp(_V3Start, _V3Target, _CurTime / _time);
            enemy.transform.position = v3Ground;
        }
	}
}
