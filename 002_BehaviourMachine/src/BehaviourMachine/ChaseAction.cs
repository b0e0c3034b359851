/*
 * Moves an enemy toward its target until one of its hit boxes has held the target for the enemy's
 * reaction time, then sends an attack or success event and returns Success. Until the enemy has
 * first reached the player's grid, it walks to a wait point beside that grid; after that it
 * follows the target at a randomised offset. Only the master client moves networked enemies.
 * Optional checks send a fixed event when the enemy leaves the movable area, and an interval event
 * after a set time. Subclasses can hook wait point choice and exclude hit boxes.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
	/// <summary>
	/// ChaseAction: Bossに追尾行動を直接指示.
	/// </summary>
	[NodeInfo(category = "Character/")]
	public class ChaseAction : CharacterAction {

        public FsmEvent success;
        public bool isRun;
        public bool forceAtk;
		public HitBox[] hitBoxArr;
		public bool haveSneakState;

		private HitBox[] hitBoxes = null;

		private float _speed;
		private Vector3 hitOffset = Vector3.zero;

		public bool useIntervalLot;
		private float intervalLotTimer = 0f;
		public float intervalLotTime = 3.0f;
		public FsmEvent intervalLotEvent;

	    public Easing.EasingType easingType = Easing.EasingType.easeInSine;
        public GameObject waitPointOffset;
        private float reactionTimer;
        private Vector3 waitPoint = new Vector3();
        private bool setWaitPoint;

		public override void OnEnable() {
			base.OnEnable();
            
            // Returning here skips setting speed, hit boxes and offset, so those keep their values
            // from an earlier enable.
            if (PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled && (enemy._target == null)) {
                //targetいなければ.
                character._fsm.SendEvent((int)FsmEventId.TO_IDLE);
                return;
            }

            reactionTimer = 0;
            if(isRun){
				_speed = enemy._runSpeed;
			} else {
				_speed = enemy._walkSpeed;
			}

			// ヒットボックストリガーリストを作成
			if(hitBoxArr != null && hitBoxArr.Length > 0) {
				hitBoxes = hitBoxArr;
			} else {
				hitBoxes = enemy._hitBoxes;
			}

			// 攻撃開始位置にランダム誤差を設定
			int hitBoxesIndex = Random.Range(0, hitBoxes.Length); //ランダムでヒットボックスを取り出す
			HitBox _box = null;
			if(hitBoxesIndex < hitBoxes.Length) {
		        _box = hitBoxes[hitBoxesIndex];
			}

			hitOffset = Vector3.zero;
			if (_box != null || waitPointOffset != null) {
				var randPosX = Random.Range(-0.10f, 0.10f);
	    		var randPosY = Random.Range(-0.10f, 0.10f);

			    Vector3 _offset;
                if (waitPointOffset != null) {
                    waitPointSelect();
                    _offset = waitPointOffset.transform.localPosition;
                } else {
                    _offset = _box.transform.localPosition;
                }
			    // A box at (1.0, 0.2) with width 0.5 and rolls of 0.05 and -0.02 gives (1.15,
			    // 0.18, 0.18); z copies y, as the movement code does.
			    var x     = _offset.x + randPosX + (_box != null ? _box._Rect.width / 5 : 0f);
			    var y     = _offset.y + randPosY;
				var z     = y;

				hitOffset = new Vector3(x, y, z);
			}

			intervalLotTimer = 0f;
            //DashInもしくはJumpごに無条件でwaitpointセットしないと待機ループして進まない.
            setWaitPoint = false;
		}

		public override Status Update() {
			base.Update();
            if (PhotonNetwork.isMasterClient == false && enemy.networkCharacter.enabled) {
                return Status.Running;
            }

            // The event is sent but Update carries on, and HitCheck then logs an error and returns
            // false.
            if (enemy._target == null) {
                //targetいなければ終了.
                tree.SendEvent(success.id);
            }

            //list内check
            if (HitCheck()) {
                return Status.Success;
			}
            if(battleChara._stopMove) {
                return Status.Running;
            }


			// Approach phase: movement toward the wait point is not scaled by motionSpeedRatio,
			// unlike the chase below.
			if(enemy.firstHitPlayerGrid == false) {
                if (setWaitPoint == false) {
                    SetFirstPoint();
                }

	            var pos = new Vector3(enemy.transform.position.x, enemy.transform.position.y, enemy.transform.position.y);
	            enemy.transform.position = Vector3.MoveTowards(pos, waitPoint, (_speed * Time.deltaTime));
	            // Within 0.5 units the approach is done, and later Updates go straight to the
	            // chase.
	            if (Vector3.Distance(enemy.transform.position, waitPoint) < 0.5f) {
				    enemy.firstHitPlayerGrid = true;
					return Status.Success;
	            }

		        return Status.Running;
			}

			if(enemy._target != null) {
				var _offset = hitOffset;
				// Offset x is mirrored by facing: 1.15 with direction -1 aims at target x + 1.15,
				// so the enemy stops to the right of a target it faces left toward.
				_offset.x = _offset.x * enemy._direction;
				var tempPos = enemy._target.transform.position - _offset;
				var spd = (_speed * enemy.motionSpeedRatio.Base) * Time.deltaTime;
			    enemy.transform.position = Vector3.MoveTowards(
																enemy.transform.position, 
																tempPos, 
																spd
																);
			}
	        
	        //移動時にカメラ外出てるならスニークへ
			if (haveSneakState) {
				var _cameraBounds = BackgroundInfo._CurMovableArea;
				// Facing left past the right edge, or facing right past the left edge, counts as
				// leaving the area.
				if (enemy._direction < 0) {
					if (enemy.transform.position.x > _cameraBounds.max.x) {
						tree.fsm.SendEvent(-1556213465);
					}
				} else {
					if (enemy.transform.position.x < _cameraBounds.min.x) {
						tree.fsm.SendEvent(-1556213465);
					}
				}
			}

	        
	        if(useIntervalLot == false) {
	        	return Status.Running;
	        }

			// The timer is not reset here, so once past intervalLotTime the event is sent on every
			// later Update until OnEnable clears it.
			intervalLotTimer += Time.deltaTime;
			if(intervalLotTimer > intervalLotTime) {
				tree.SendEvent(intervalLotEvent.id);
			}
			return Status.Running;
		}

	    private bool HitCheck() {
            if (enemy._target == null) {
                Debug.LogError("enemy._target is null.");
                return false;
            }
		    // Each box holding the target adds deltaTime, so two overlapping boxes advance the
		    // reaction timer twice per frame; the timer resets only when it fires or in OnEnable.
		    foreach(HitBox _hitBox in hitBoxes) {
	        	if(CheckHitBox(_hitBox)) {
	        		continue;
	        	}

				if(_hitBox.HitCheck(enemy._target.transform.position)) {
					enemy.firstHitPlayerGrid = true;
					reactionTimer += Time.deltaTime;
					if (reactionTimer > enemy._reactionTime) {
						reactionTimer = 0;
						if(forceAtk){
							// forceAtk sends a string event built from the box's attack number,
							// for example ToAttack2.
							var _forceEvent = "ToAttack"+_hitBox._AttackNum.ToString();
							tree.SendEvent(_forceEvent);
						}else{
							tree.SendEvent(success.id);
						}
						return true;
					}
				}
		    }
            return false;
	    }

        protected virtual void waitPointSelect() {
        
        }

	    /// <summary>
	    /// Returning true skips the box; the base implementation keeps every box.
	    /// </summary>
	    protected virtual bool CheckHitBox(HitBox box) {
	    	return false;
	    }

        private void SetFirstPoint() {
            var enemyPos = enemy.transform.position;

            var player = enemy._targetPlayerChara;
            // With no player the method returns early with setWaitPoint still false, so Update
            // retries next frame while moving toward the previous wait point.
            if (player == null) {
                Debug.LogError("enemy._targetPlayerChara is null.");
                return;
            }

                // Already inside the waiter grid, the approach is marked done without setting a
                // wait point.
                if (player._GridSystem.waiterGrid.HitCheck(enemyPos)) {
                    enemy.firstHitPlayerGrid = true;
                    return;
                }

            var firstPointX = 0f;
            // Right of the player uses the last row's first grid; otherwise the first row's first
            // grid.
            if (enemyPos.x > player.actualTransform.position.x) {
                var gridY = player._GridSystem.gridLists.Count - 1;
                var grid = player._GridSystem.gridLists[gridY][0];
                firstPointX = grid.pos.x;
            }
            else {
                var grid = player._GridSystem.gridLists[0][0];
                firstPointX = grid.pos.x;
            }

            waitPoint = new Vector3(firstPointX, enemyPos.y, enemyPos.y);
            // The camera controller adjusts the point before it is kept; setWaitPoint then stops
            // recomputation until the next enable.
            waitPoint = CameraController.instance.AdjustmentPoint(waitPoint);
            setWaitPoint = true;
        }
    }
}
