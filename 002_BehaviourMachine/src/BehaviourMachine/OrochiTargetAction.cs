/*
 * Moves an enemy in a decelerating lunge toward a player, repeating the lunge a set number of
 * times, and acts only on the Photon master client. OnEnable picks the target, either the farthest
 * player or the enemy's own target, chooses the hitbox tied to the hitsuccess event, sets the
 * start point and normalized direction, and turns the enemy to face the target. Update moves along
 * that direction with a step that shrinks to zero as _CurTime reaches _time and holds x inside a
 * stretched movable rectangle. It sends hitsuccess once a locked-on hitbox has overlapped the
 * target for longer than the reaction time. At the end of a lunge it calls OnEnable again until
 * homing_count reaches homing_target, then sends _onFinish.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
	    category = "Extends/Enemy/")]
    public class OrochiTargetAction : CharacterAction
    {
		public Transform _target;
		public FsmEvent _onFinish;
		public AniCurve _aniCurve;
		public float _time;
		public float _speed;
		public bool _To_Target;
        public bool _targetDistand;
		public bool _RockOnTheTarget;
        public bool NotX;
        public bool NotZ;
        public bool onHitBoxstoper;
        Vector3 v3Ground = Vector3.zero;
        /// <summary>
        /// Starts true and is cleared only when _To_Target is set; while it is false the timer does
        /// not advance, so the lunge keeps full speed.
        /// </summary>
        bool OnTimeStart = true;
        float _CurTime;
        Vector3 _V3Target;
        Vector3 _V3Start;
        Vector3 _diff;

        HitBox[] _hitBoxes;
        HitBox _hitBox;
        Vector3 _hitOffset;
        float _reactionTimer;
        DefConst _AttackEventList;
        #region Public Variables
        public FsmEvent hitsuccess;
        #endregion
        public bool after_homing;
        public int homing_target;
        int homing_count;

        Rect enemyMovableRect;

        public override void OnEnable()
        {
            base.OnEnable();

            enemyMovableRect = character.movableRect;

            // A count left above the limit starts over at 0.
            if(homing_count > homing_target)
            {
                homing_count = 0;
            }

            if(_targetDistand)
            {
                SelectRangePlayer();
            }
            else
            {
                if (enemy._target == null)
                {
                    // Returning here keeps whatever _target was set before; Update fails only when
                    // it is null.
                    return;
                }
                _target = enemy._target.transform;
            }

            if(_target == null)
            {
                return;
            }

            if (_hitBoxes == null)
            {
                // Collected once and reused by later runs.
                _hitBoxes = character.GetComponentsInChildren<HitBox>();
            }

            _hitBox = _hitBoxes[0];
            foreach(var box in _hitBoxes)
            {
                // A hitbox is chosen when DefConst.AttackEventList maps its _AttackNum to the
                // hitsuccess id; otherwise the first one is kept.
                if(DefConst.AttackEventList[box._AttackNum] == hitsuccess.id)
                {
                    _hitBox = box;
                    break;
                }
            }
            
            _hitOffset = Vector3.zero;
            if (_hitBox != null)
            {
                float x = UnityEngine.Random.Range(-0.2f, 0.2f);
                float y = UnityEngine.Random.Range(-0.1f, 0.1f);
                var pos = _hitBox.transform.position;

                // The point lies a third of the hitbox width to the right of it, with up to 0.2 of
                // random x and 0.1 of random y; z takes the same value as y.
                var ox = pos.x + x + _hitBox._Rect.width / 3;
                var oy = pos.y + y;
                var oz = oy;

                _hitOffset = new Vector3(ox, oy, oz);
            }
            _V3Target = _target.position;
            if (_RockOnTheTarget == false)
            {
                _V3Start = character.transform.position;
            }
            else
            {
                // With lock-on, the lunge direction runs from that hitbox point to the target
                // instead of from the character.
                _V3Start = _hitOffset;
            }

            _CurTime = 0f;
            _reactionTimer = 0f;

            // Fixes the duration at 1 and stops the timer until Update sees the character pass the
            // target.
            if(_To_Target == true)
            {
                _time = 1;
                OnTimeStart = false;
            }

            _diff = (_V3Target - _V3Start).normalized;

            if(_target.position.x <  enemy.transform.position.x)
            {
                enemy._direction = -1;
            }
            else
            {
                enemy._direction = 1;
            }
        }

        public override void OnDisable()
        {
            homing_count = 0;
            
        }




        public override Status Update()
        {
            // Other clients neither move nor finish here.
            if (!PhotonNetwork.isMasterClient)
            {
                return Status.Running;
            }

            if (_target == null)
            {
                return Status.Failure;
            }


            if (_RockOnTheTarget == true && enemy._target != null && _hitBox.HitCheck(enemy._target.transform.position))
            {
                // With onHitBoxstoper set, the enemy stops in place while overlapping and never
                // sends hitsuccess.
                if (onHitBoxstoper == true) { return Status.Running; }

                _reactionTimer += Time.deltaTime;
                if (_reactionTimer > enemy._reactionTime)
                {
                    _reactionTimer = 0f;
                    homing_count = 0;
                    tree.SendEvent(hitsuccess.id);
                    return Status.Success;
                }
            }
            if (_CurTime > _time)
            {
                _CurTime = _time;
            }

            // The step applies per Update and is not scaled by frame time: with _speed 0.5, _time
            // 1 and _CurTime 0.25 it is 0.375 along the direction.
            v3Ground = _diff * _speed * (1f - _CurTime / _time);
            if (NotX == true) { v3Ground.x *= 0; }
            // NotZ clears y as well as z.
            if (NotZ == true) { v3Ground.y *= 0; v3Ground.z *= 0; }

            character.transform.position += v3Ground;

            if (character.transform.position.x < enemyMovableRect.xMin * 14 / 5 && character._direction == 1)
            {
                character.transform.SetPositionX(enemyMovableRect.xMin * 14 / 5);
            }
            else if (character.transform.position.x > enemyMovableRect.xMax * 14 / 5 && character._direction == -1)
            {
                character.transform.SetPositionX(enemyMovableRect.xMax * 14 / 5);
            }
                

            // Equal signs mean the character now lies beyond the target along both x and y, as
            // seen from the start, which starts the timer for _To_Target lunges.
            if (Math.Sign(_diff.x) == Math.Sign(character.transform.position.x - _target.position.x))
            {
                if (Math.Sign(_diff.y) == Math.Sign(character.transform.position.y - _target.position.y))
                {
                    OnTimeStart = true;
                }
            }

			// Equality holds only after the clamp above, so the lunge ends on the tick after
			// _CurTime passes _time, when the step is zero.
			if(_CurTime == _time)
            {
                if (homing_count < homing_target)
                {
                    // Re-running OnEnable picks a new target, direction and start and resets
                    // _CurTime, so the next lunge begins from the current position.
                    this.OnEnable();
					homing_count++;
				}
				else if(!_onFinish.isNone)
                {
                    homing_count = 0;
                    tree.SendEvent(_onFinish.id);
                }                
            }
            
            if (OnTimeStart)
            {
                _CurTime += Time.deltaTime;
            }

            return Status.Success;
        }
        /// <summary>
        /// Keeps the player farthest from the enemy.
        /// </summary>
        protected void SelectRangePlayer()
        {
            // Ties keep the player found first; when no live player is listed, the object tagged
            // Player is used.
            float dis = 0;
            var farthestPlayer = (GameObject)null;
            var pos = enemy.transform.position;
            if (BattleCharacterList.players.Count > 0)
            {
                foreach (var p in BattleCharacterList.players)
                {
                    if (p == null)
                    {
                        continue;
                    }
                    else if (farthestPlayer == null)
                    {
                        farthestPlayer = p.gameObject;
                        dis = Vector3.Distance(pos, farthestPlayer.transform.position);
                    }
                    else
                    {
                        var target_dis = Vector3.Distance(pos, p.gameObject.transform.position);
                        if (target_dis > dis)
                        {
                            farthestPlayer = p.gameObject;
                            dis = Vector3.Distance(pos, farthestPlayer.transform.position);
                        }
                    }
                }
            }
            _target = farthestPlayer != null ? farthestPlayer.transform : null;

            if (_target == null)
            {
                GameObject player = GameObject.FindWithTag("Player");
                if (player != null)
                {
                    _target = player.gameObject.transform;
                }
            }
        }


    }

}
