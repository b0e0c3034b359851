/*
 * Approach-and-wait movement for an enemy around its target's BattleGridSystem. On the first pass
 * it aims at an outer column of the grid at the enemy's own height. Later passes take a point from
 * the grid system's SetPosition, or, when the enemy is outside the waiter grid, may fire
 * nonHitEvent or pick a point just beyond the grid edge in the opposite vertical half. Every
 * chosen point is clamped by AdjustAdmissionBanLine against the camera's movable rect. On arrival
 * the enemy is marked firstHitPlayerGrid, then either goes idle by waitingSettings.idlePercent or
 * clears setPoint so a new point is chosen next frame.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	//------------------------------------------------------------------------------------------------  PUBLIC CLASSES  -----

	[NodeInfo(
		category = "Extends/Move/",
		icon     = "UnityEditor.AnimationWindow",
		description = "Waits an interval of time to tick its child"
		)]
    public class WaitingMove : CharacterAction
    {
        //---------------------------------------------------------------------------------------  PUBLIC PROPERTIES  ----

		[VariableInfo( tooltip = "The interval time in seconds to wait before execute the child again" )]
        public FsmEvent success = GlobalBlackboard.Instance.GetFsmEvent( "NextState" );

        public FsmEvent toIdle = GlobalBlackboard.Instance.GetFsmEvent( "ToIdle");

        public bool isRun = false;

		public Easing.EasingType easingType = Easing.EasingType.easeInSine;

        public Transform target;

        [UnityEngine.SerializeField]
        private BattleGridSystem _targetGridSystem = null;
    
		public Vector2 admissionBan = new Vector2(0,0);

        public Vector3 waitPoint;

        /// <summary>
        /// This event has no default, so it must be assigned when isNonHitAction is on.
        /// </summary>
        public FsmEvent nonHitEvent;

        /// <summary>
        /// Compared against a roll of 0–99, so 50 means half of the checks fire the event.
        /// </summary>
        public int nonHitEventPercent = 50;

        public bool isNonHitAction = false;

        public bool isNonHitMove = false;

        //-------------------------------------------------------------------------------------  CONSTRUCTION / DESTRUCTION  ----

        private float speed;

        /// <summary>
        /// Whether waitPoint is current. It is cleared on enable and after an arrival that does not
        /// go idle.
        /// </summary>
        private bool setPoint;

        private float reactionTimer;

        //---------------------------------------------------------------------------------------------  CONSTRUCTION  ----


        //---------------------------------------------------------------------------------------------  PUBLIC METHODS  ----

/// <summary> The call when the Behaviour is enabled. </summary> 
        public override void OnEnable ()
		{
     		base.OnEnable();

            if(isRun == true) {
                // Fixed at enable from run or walk speed scaled by waitingSettings.speedFactor.
                speed = enemy._runSpeed * enemy.waitingSettings.speedFactor;
            } else {
                speed = enemy._walkSpeed * enemy.waitingSettings.speedFactor;
            }

            setPoint = false;

            reactionTimer = 0.0f;

            if (enemy._targetPlayerChara != null)
            {
               
                // Remembered so Update can detect when the enemy's target grid system changes.
                _targetGridSystem = enemy.targetBattleGridSystem;
            }
		}

/// <summary> A new frame</summary> 
		public override Status Update()
        {
            Status _status = base.Update();

            if (!PhotonNetwork.isMasterClient && enemy != null && enemy.networkCharacter != null && enemy.networkCharacter.enabled) {
                return _status;
            }

            if (enemy._target == null) {
                return _status;
            }

            // The first approach only sets the point this frame; movement starts on the next one.
            if (!setPoint && !enemy.firstHitPlayerGrid)
            {
                 SetFirstPoint();   
                return _status;
            }

            // The target moved to another grid system, so the stored one is resynced and the point
            // re-aimed.
            if (enemy._targetPlayerChara != null && _targetGridSystem != enemy.targetBattleGridSystem)
            {
               
                _targetGridSystem = enemy.targetBattleGridSystem;
                SetWaitPoint();
                  return _status;
            }


            // WaitingMoveノードの踏み込み制限前提条件
            // 　隣接したGridが無いとき
            if (!setPoint && enemy.targetBattleGridSystem.waiterGrid.HitCheck(enemy.transform.position) == false) 
            {
                
                // NonHitEvent
                if(isNonHitAction == true)
                {
                    
                    // Rolled again on every frame the enemy is outside the waiter grid with no
                    // point set. A failed roll falls through to the move options below.
                    var rand_ = UnityEngine.Random.Range(0, 100);
                    if(rand_ < nonHitEventPercent)
                    {
                        NonHitAction();

                        return _status;
                    }
                    
                }

                // NonHitSetWaitPoint sets setPoint, so this branch is skipped until the point is
                // reached.
                if(isNonHitMove == true) 
                {
                    NonHitSetWaitPoint();

                    return _status;
                }

            }
                   
            if (!setPoint)
            {
                SetWaitPoint();
            }

            // 当たり判定シーケンスを実装してない時は毎ﾌﾚｰﾑ動くので、一番上ノードを動かないスリープノードだとする
            if(enemy.isAttacker) {
                tree.SendEvent(success.id);
            }

            if (battleChara._stopMove) {
                return _status;
            }

            // An attack trigger ends the node this frame before any movement.
            if (HitCheck() == true)
            {
                return Status.Success;
            }

            // z is replaced by y before moving, matching the z = y convention of the wait points.
            var pos = new Vector3(enemy.transform.position.x, enemy.transform.position.y, enemy.transform.position.y);

            enemy.transform.position = Vector3.MoveTowards(pos, waitPoint,  speed * Time.deltaTime);

			if (Vector2.Distance(enemy.transform.position, waitPoint) < 0.5f)
            {
                
                enemy.firstHitPlayerGrid = true;

                //こうどうをきめるだめ？かくりり
                int moveRand = UnityEngine.Random.Range(0, 100);
                // A roll of 0–99 against idlePercent; for example, 30 sends ToIdle 30% of the
                // time. Otherwise setPoint is cleared and a fresh point is picked next frame, and
                // Success is returned either way.
                if(moveRand < enemy.waitingSettings.idlePercent)
                {
                    tree.SendEvent(toIdle.id);
                }
                else
                {
                    setPoint = false;
                }

				return Status.Success;
			}

            return _status;
        }

        private bool HitCheck()
        {
            foreach (var _hitbox in enemy._hitBoxes)
            {
                if (!_hitbox._isWaitingAtk) continue;
                if (CheckHitBox(_hitbox)) continue;

                // Update returns early when enemy._target is null, so _target is set whenever this
                // runs.
                if (_hitbox.HitCheck(enemy._target.transform.position))
                {
                    reactionTimer += Time.deltaTime;

                    if (reactionTimer > enemy._reactionTime)
                    {
                        reactionTimer = 0f;

                        var rand = UnityEngine.Random.Range(0, 100);

                        if (rand < enemy._waiterAtkPer)
                        {
                            var _nextState = "ToAttack" + _hitbox._AttackNum;
                            enemy._fsm.SendEvent(_nextState);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        protected virtual bool CheckHitBox(HitBox box)
        {
            return false;
        }

        private void SetFirstPoint()
        {
            var enemypos = enemy.transform.position;

            if (enemy._targetPlayerChara == null || enemy._targetPlayerChara.seed == null)
            {
                // The target is reselected when it is missing or its seed is null, because
                // targetBattleGridSystem is read next.
                enemy.SelectTarget();
            }

            _targetGridSystem = enemy.targetBattleGridSystem;

            // 最初に踏み込んでいたらそのままspecialfieldに行く
            if (_targetGridSystem.waiterGrid.HitCheck(enemypos))
            {
                // An enemy already inside the waiter grid skips the approach point, and setPoint
                // stays false.
                enemy.firstHitPlayerGrid = true;

                return;
            }

            // fieldXの辺りから行く
            float fieldX = 0.0f;
            // enemyが左にいたとき右から
            if (enemypos.x > _targetGridSystem.transform.position.x)
            {
                // The column is chosen by comparing the enemy's x with the grid's: the last entry
                // of gridLists when the enemy's x is greater, the first entry otherwise. The first
                // cell of that entry supplies the x.
                int rightWall = _targetGridSystem.gridLists.Count - 1;
                var _grid = _targetGridSystem.gridLists[rightWall][0];
                fieldX = _grid.pos.x;
            }
            // enemyが右にいたとき左から
            else
            {
				var _grid = _targetGridSystem.gridLists[0][0];
                fieldX = _grid.pos.x;
            }

            // The enemy keeps its current height, with z copied from y.
            Vector3 _point = new Vector3(fieldX, enemypos.y, enemypos.y);

            waitPoint = AdjustAdmissionBanLine(_point);

            setPoint = true;
        }

        private void SetWaitPoint()
        {
			waitPoint = AdjustAdmissionBanLine(enemy.targetBattleGridSystem.SetPosition(enemy));

            setPoint = true;
        }

        private Vector3 AdjustAdmissionBanLine(Vector3 point)
        {
            var rect = CameraController.instance.movableRect;

            // Each axis is pulled inside the movable rect shrunk by admissionBan on both sides.
            // For example, xMin −10, xMax 10 and ban.x 2 turn −11 into −8 and 9.5 into 8. The
            // lower bound is applied only to negative values.
            if (point.x < 0f && point.x < rect.xMin + admissionBan.x) {
                point.x = rect.xMin + admissionBan.x;
            } else if (point.x > rect.xMax - admissionBan.x) {
                point.x = rect.xMax - admissionBan.x;
            }

            if (point.y < 0f && point.y < rect.yMin + admissionBan.y) {
                point.y = rect.yMin + admissionBan.y;
            } else if (point.y > rect.yMax - admissionBan.y) {
                point.y = rect.yMax - admissionBan.y;
            }

            return point;
        }

        /// <summary>
        /// x is random within dist units beyond the waiter grid's edge on the enemy's side. For
        /// example, grid x 0, width 4 and enemy at x 5 give x in [2, 5]. y is random in the
        /// vertical half of the movable rect opposite the enemy's current half.
        /// </summary>
        protected virtual void NonHitSetWaitPoint()
         {

            var waiterRect = enemy.targetBattleGridSystem.waiterGrid._Rect;

            var _targetPosition = enemy.targetBattleGridSystem.transform.position;

            int dist = 3;

            float xPos;
            float yPos;
            float fieldPos;
            

            // x .
            if (enemy.transform.position.x > _targetPosition.x)
            {
                fieldPos = _targetPosition.x + waiterRect.width / 2f;

                xPos = UnityEngine.Random.Range(fieldPos, fieldPos+dist);
                
            }
            else
            {
                fieldPos =  _targetPosition.x - waiterRect.width / 2f;

                xPos = UnityEngine.Random.Range(fieldPos-dist, fieldPos);
                
            }


            // y
            // 変えてもいいけど、targetoitiのrectにしないとその場だと床無しになるから注意（EpsilonはHitBOよだから）
            
          
            var rect = CameraController.instance.movableRect;
            // unityはｙ下から上に行くことに注意してほしい
            if(enemy.transform.position.y > rect.center.y)
            {
                yPos = UnityEngine.Random.Range(rect.yMin, rect.center.y);
            }
            else
            {
                yPos = UnityEngine.Random.Range(rect.center.y, rect.yMax);
            }

            Vector3 _point = new Vector3(xPos, yPos, yPos);

            waitPoint = AdjustAdmissionBanLine(_point);

            setPoint = true;
         }

        // endactionactionの次へいく処理はここにかく virtual、overrideが使える
        protected virtual void HitAction()
        {

        }
         protected virtual void NonHitAction()
        {
        
            // Override hook; the base version sends nonHitEvent to the enemy's own FSM.
            enemy._fsm.SendEvent(nonHitEvent.id);   
        
        }

    }
}
