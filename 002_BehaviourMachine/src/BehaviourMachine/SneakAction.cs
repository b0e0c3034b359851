/*
 * Moves the enemy around its target player so that it ends up behind them. While in front, it
 * heads for a point one unit before the target and _targetOffsetY above or below. Once on the
 * target's back side, it heads for a point _targetOffsetX behind the target at its height, and
 * sends _endEvent when level with it. Before moving, it checks the movable area and sends the
 * no-start event when there is no room behind or beside the target. Only the master client, or a
 * client whose network component is off, moves the enemy.
 */
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Character/"
	)]
    public class SneakAction : CharacterAction
    {
        public float _speedFactor = 1f;

        public FsmEvent _endEvent;
        public FsmEvent _nonStartEvent;
        public bool _isRun;
        public float _targetOffsetY = 1f;
        public float _targetOffsetX = 3f;
        public bool _forceSneak = false;

        private bool _isHarfOver = false;
        private float _speed = 1f;

        private Rect _movableArea;

        public override void OnEnable()
        {
            base.OnEnable();
            _movableArea = enemy.movableRect;
            if (_isRun)
            {
                _speed = enemy._runSpeed * _speedFactor;
            }
            else
            {
                _speed = enemy._walkSpeed * _speedFactor;
            }
        }

        public override Status Update()
        {
            Status ret = base.Update();
            if (!enemy.isAttacker)
            {
                // The end event is only sent; the movement below still runs this tick.
                tree.fsm.SendEvent(_endEvent.id);
            }

            if (battleChara._stopMove == true) return ret;
            
            if (!PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled)
            {
                return ret;
            }

            Vector3 _targetPos = enemy._target.transform.position;
            int _targetDir = enemy._targetPlayerChara._direction;

            Vector3 _eneyPos = enemy.transform.position;

            // True when the enemy is at or left of the target. It is flipped below for a target
            // facing left, so afterwards it means the enemy is on the target's back side.
            if (_eneyPos.x - _targetPos.x > 0)
            {
                _isHarfOver = false;
            }
            else
            {
                _isHarfOver = true;
            }

            if(_targetDir < 0)
            {
                // Facing left, the back side is to the right; with _targetOffsetX 3 and area max.x
                // 10, a target past x 6 leaves no room.
                if(_targetPos.x + _targetOffsetX > _movableArea.max.x + _targetDir)
                {
                    NonStart();
                }
                _isHarfOver = !_isHarfOver;

            }
            else
            {
                // Facing right, the same test uses the left edge; with min.x 0, a target left of x
                // 4 leaves no room.
                if (_targetPos.x - _targetOffsetX < _movableArea.min.x + _targetDir)
                {
                    NonStart();
                }
            }

            // +1 when the enemy is level with or above the target, -1 when below; this decides
            // which side the enemy passes on.
            int _offsetY = 1;
            if (_eneyPos.y - _targetPos.y < 0)
            {
                _offsetY = -1;
            }

            // Unless forced, the vertical room on the enemy's side is also checked against the
            // area's top or bottom edge.
            if (!_forceSneak)
            {
                if(_offsetY > 0)
                {
                    if(_targetPos.y + _targetOffsetY > _movableArea.max.y - _offsetY / 10)
                    {
                        NonStart();
                    }
                }
                else
                {
                    if(_targetPos.y - _targetOffsetY < _movableArea.min.y - _offsetY / 10)
                    {
                        NonStart();
                    }
                }
            }

            // Example: target at (5,0) facing right, offsets 3 and 1, enemy at (8,0.5). In front,
            // the enemy aims for (4,1). Once its X is at most 5 it aims for (2,0), and it ends
            // when within 0.1 of Y 0.
            if (_isHarfOver)
            {
                float _posY = _eneyPos.y - _targetPos.y;
                if (_posY > -0.1f && _posY < 0.1f)
                {
                    tree.fsm.SendEvent(_endEvent.id);
                }
                _targetPos.x -= _targetOffsetX * _targetDir;
            }
            else
            {
                _targetPos.x -= 1 * _targetDir;
                _targetPos.y += _targetOffsetY * _offsetY;
            }



            enemy.transform.position = Vector3.MoveTowards(enemy.transform.position, _targetPos, _speed * Time.deltaTime);

            return ret;
        }

        /// <summary>
        /// 開始しない状態
        /// </summary>
        public void NonStart()
        {
            // Falls back to _endEvent when no non-start event is configured.
            if (_nonStartEvent != null && !_nonStartEvent.isNone)
            {
                tree.fsm.SendEvent(_nonStartEvent.id);
            }
            else
            {
                tree.fsm.SendEvent(_endEvent.id);
            }
        }
    }
}
