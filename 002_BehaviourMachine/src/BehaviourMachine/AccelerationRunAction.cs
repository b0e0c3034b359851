/*
 * Moves the enemy toward a randomly chosen point, multiplying its speed each frame, and sends
 * _onFinish once it is within distance of that point or the timer passes _time. OnEnable saves the
 * configured speed, copies the enemy's movable rect and picks the target. Update ramps the speed
 * and moves the enemy. OnDisable puts the saved speed back so the next activation starts from the
 * same value.
 */
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/"
             )]
    public class AccelerationRunAction : CharacterAction
    {
        public FsmEvent _onFinish;
        public float _time;
        public float _speed;
        float _defSpeed;
        //初速度・加速度に対する加速度（何倍の加速力で走っていくか）
        public float _acceleration;
        //何メートル相手に近づくと速度０になるか
        public float distance;
        Vector3 v3Ground = Vector3.zero;
        float _CurTime;
        Vector3 _V3Target, _V3Start;
        Rect enemyMovableRect;

        public float _movex;

        public AccelerationRunAction() { }


        public override void OnEnable()
        {
            base.OnEnable();

            // _speed is compounded on every Update, so its starting value is kept here and
            // restored in OnDisable.
            _defSpeed = _speed;
            enemyMovableRect = enemy.movableRect;

            SelectRunPosition();
        }

        public override Status Update()
        {
            //マルチプレイヤーの場合は他クライアントは行わない
            if (!PhotonNetwork.isMasterClient || battleChara._stopMove)
            {
                return Status.Running;
            }

            if (_CurTime > _time)
            {
                _CurTime = _time;
            }

            // The growth is geometric: with _acceleration 1.1, speed after three frames is 1.331
            // times the start, and a value below 1 slows the enemy down.
            _speed *= _acceleration;

            enemy.transform.position = Vector3.MoveTowards(enemy.transform.position, _V3Target, _speed * Time.deltaTime);

            if (Vector3.Distance(enemy.transform.position, _V3Target) < distance)
            {
                if (!_onFinish.isNone)
                {
                    tree.SendEvent(_onFinish.id);
                }
            }
            else if (_CurTime >= _time && !_onFinish.isNone)
            {
                tree.SendEvent(_onFinish.id);
            }

            _CurTime += Time.deltaTime;
            return Status.Success;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            _speed = _defSpeed;
        }

        protected void SelectRunPosition()
        {
            _V3Start = character.transform.position;

            // The random value comes from the rect's y range and becomes the target's Y component.
            float targetz = UnityEngine.Random.Range(enemyMovableRect.yMin, enemyMovableRect.yMax);

            // X is offset by _movex in the facing direction; Z stays at the start value.
            _V3Target = new Vector3(_V3Start.x + (_movex * enemy._direction), targetz, _V3Start.z);

            _CurTime = 0.0f;

        }
    }
}
