/*
 * Runs an enemy in a straight line toward a spot _movex to the right of its target, with a
 * randomly timed hop partway through. OnEnable caches transforms, makes sure a target exists, and
 * rolls the hop start time, hop height and a y offset. SelectRunPosition then fixes the direction
 * _diff. Update moves the character on each master frame, drives the hop height through the curve,
 * and sends _onFinish once the run time has passed and the hop has ended.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/")]
    public class TogemaruRunAction : CharacterAction
    {
        public float jumpTime = 0.25f;
        public FsmEvent _onFinish;
        public AniCurve _aniCurve;
        public float _time;
        public float _speed;
        public float _acceleration;
        public float MIN_height = 3;
        public float MAX_height = 4;
        private float _height;

        public GameObject character_gameobject;
        public GameObject skeleton_gameobject;
        public Transform character_transform;
        public Transform skeleton_transform;

        private bool _isjump;
        private float _delay;
        private bool _tweening;
        private float startJump_Time;
        private float startJump_Latency;
        private bool endJump;

        private float _CurTime;
        private Vector3 _V3Target;
        private Vector3 _V3Start;
        private Vector3 _diff;
        private float target_randomOffset_Y;
        private Vector3 v3Ground = Vector3.zero;// move value;
        private float jump_spendTime;

        public float _movex = 3;

        public TogemaruRunAction() { }

        public override void OnEnable()
        {
            base.OnEnable();
            if(character == null)
            {
                SetCharacterComponent();
            }
            if (character_gameobject == null)
            {
                character_gameobject = character.gameObject;
            }
            if (character_transform == null)
            {
                character_transform = character.transform;
            }
            // The skeleton search runs when either reference is missing and overwrites both.
            if (skeleton_gameobject == null || skeleton_transform == null)
            {
                SkeletonAnimation skeleton = character.gameObject.GetComponentInChildren<SkeletonAnimation>();

                if (skeleton)
                {
                    skeleton_gameobject = skeleton.gameObject;
                    skeleton_transform = skeleton.transform;
                }
            }
            if(enemy._target == null)
            {
                enemy.SelectTarget();
            }

            _isjump = false;
            endJump = false;
            _CurTime = 0.0f;
            // The hop begins once the accumulated time exceeds this value, so it falls somewhere
            // within the run's duration.
            startJump_Time = Random.Range(0, _time);
            startJump_Latency = 0;
            jump_spendTime = 0;
            _height = Random.Range(MIN_height, MAX_height);
            if (enemy._target.transform.position.x < enemy.transform.position.x)
            {
                enemy._direction = -1;
            }
            else
            {
                enemy._direction = 1;
            }
            target_randomOffset_Y = Random.Range(-1f, 1f);
            SelectRunPosition();
        }
        public override Status Update()
        {
            //接続前か何かで思考してない場合は飛ばす
            if (!PhotonNetwork.isMasterClient || battleChara._stopMove)
            {
                return Status.Running;
            }

            base.Update();
            if (_CurTime > _time)
            {

                _CurTime = _time;
            }
            // Speed ramps from half to three quarters of _speed * _acceleration over the run; e.g.
            // _time 2 gives a factor of (0 + 2) / 4 = 0.5 at the start and (1 + 2) / 4 = 0.75 at
            // the end.
            v3Ground = Time.deltaTime * _diff * _speed * _acceleration * ((_CurTime/2.0f+_time)/(_time*2));

            //アニメーションカーブでの移動の場合はここを調整する
            character.transform.position += v3Ground;

            // Finishing needs both the clock at _time and a completed hop, so a late hop extends
            // the run until it lands; with _onFinish unset the node keeps returning Running.
            if (_CurTime >= _time)
            {
                if (_isjump && endJump){
                    if (!_onFinish.isNone)
                    {
                        tree.SendEvent(_onFinish.id);
                        return Status.Success;
                    }
                }
            }
            _CurTime += Time.deltaTime;
            //height
            if (!_isjump)
            {
                startJump_Latency += Time.deltaTime;
            }
            else
            {
                jump_spendTime += Time.deltaTime;
                // The hop time is clamped so the curve is read at exactly 1 on the landing frame.
                if (jump_spendTime > jumpTime)
                {
                    jump_spendTime = jumpTime;
                    endJump = true;
                }
                character._height = _aniCurve._Curve.Evaluate(jump_spendTime / jumpTime) * _height;
            }
            if (!_isjump && startJump_Time < startJump_Latency)
            {
                // The hop is triggered only once per activation, since _isjump stays set until the
                // next OnEnable.
                SoundManager.instance.PlaySE(4, 30);
                _isjump = true;
                character._isJump = true;
            }
            return Status.Running;
        }
        protected void SelectRunPosition()
        {
            _V3Start = character.transform.position;
            // The target y gets a random offset of up to one unit either way, while z comes
            // straight from the target.
            _V3Target = new Vector3(enemy._target.transform.position.x + _movex, enemy._target.transform.position.y + target_randomOffset_Y, enemy._target.transform.position.z);
            _CurTime = 0.0f;
            _diff = (_V3Target - _V3Start).normalized;
        }

    }
}
