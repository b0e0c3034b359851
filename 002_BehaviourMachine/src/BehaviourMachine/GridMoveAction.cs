/*
 * Moves an enemy between randomly chosen waypoints on a grid while watching its hit boxes for the
 * target. OnEnable sets the speed, picks the first waypoint and chooses which hit boxes to watch.
 * Each Update first runs HitCheck, which sends an attack or success event and ends the node once
 * the reaction time has passed; otherwise the enemy steps toward the waypoint. Reaching the
 * waypoint picks the next one and returns Success. SetWaitPoint uses the StageManager grid when
 * useStageGrid is set and a stage exists, and otherwise a cell offset multiplied by gridSize.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "UnityEditor.AnimationWindow",
        description = "Waits an interval of time to tick its child")]
    public class GridMoveAction : CharacterAction
    {
        /// <summary>
        /// success is sent when the target is lost, or when the reaction time has passed and
        /// forceAtk is off.
        /// </summary>
        [VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
        public FsmEvent success;
        public bool isRun;
        private float _speed;
        private Vector3 waitPoint;
        public bool useStageGrid;
        public Vector2 range;
        public Vector2 admissionBan = new Vector2(0f, 0f);
        public Vector2 gridSize;
        public Easing.EasingType easingType = Easing.EasingType.easeInSine;
        public HitBox[] hitBoxArr;
        /// <summary>
        /// The hit boxes actually checked: hitBoxArr when it has entries, otherwise the enemy's own
        /// _hitBoxes.
        /// </summary>
        private HitBox[] hitBoxes;
        public float _speedFactor = 1f;
        /// <summary>
        /// Time the target has spent inside the hit boxes. It is not cleared on OnEnable, only
        /// after a reaction fires.
        /// </summary>
        private float reactionTimer;
        public bool forceAtk;

        public GridMoveAction()
        {
        }

        public override void OnEnable()
        {
            base.OnEnable();
            if (isRun)
            {
                // Speed is the enemy's run or walk speed scaled by _speedFactor; a run speed of 4
                // with factor 1.5 moves 6 units per second.
                _speed = enemy._runSpeed * _speedFactor;
            }
            else
            {
                _speed = enemy._walkSpeed * _speedFactor;
            }
            SetWaitPoint();

            if (hitBoxArr != null && hitBoxArr.Length > 0)
            {
                hitBoxes = hitBoxArr;
            }
            else
            {
                hitBoxes = enemy._hitBoxes;
            }
        }

        public override Status Update()
        {
            // Losing the target sends success without returning; HitCheck below then logs an error
            // and returns false.
            if (enemy._target == null)
            {
                tree.SendEvent(success.id);
            }

            if (HitCheck())
            {
                return Status.Success;
            }

            Status base_status = base.Update();
            // While the character is stopped, it keeps its waypoint and returns the base status.
            if (battleChara._stopMove)
            {
                return base_status;
            }

            enemy.transform.position = Vector3.MoveTowards(enemy.transform.position, waitPoint, _speed * Time.deltaTime);
            // Arrival uses a 0.5 unit radius in x and y only, because Vector2.Distance drops z.
            if (Vector2.Distance(enemy.transform.position, waitPoint) < 0.5f)
            {

                SetWaitPoint();

                return Status.Success;
            }

            return base_status;
        }

        private void SetWaitPoint()
        {
            //プレイヤー周辺ポイント上で移動
            if (useStageGrid && SingletonMonoBehaviour<StageManager>.instance != null)
            {
                // cols and rows are the grid's first and second dimensions, used below to clamp
                // the chosen cell.
                int cols = SingletonMonoBehaviour<StageManager>.instance.stageMapGrid.GetLength(0);
                int rows = SingletonMonoBehaviour<StageManager>.instance.stageMapGrid.GetLength(1);
                gridSize = SingletonMonoBehaviour<StageManager>.instance.stageMapGridSize;

                int x; //スポーン座標
                int z;
                SingletonMonoBehaviour<StageManager>.instance.CheckPositionToGrid(out x, out z, enemy.transform.position);

                int randX;
                int randZ;

                // Picks a random cell up to range away, excluding the current cell; range.x of 2
                // around x 5 gives 3 to 7. With a range of 0,0 the current cell is kept.
                do
                {
                    randX = UnityEngine.Random.Range(x - (int)range.x, x + (int)range.x + 1);
                    randZ = UnityEngine.Random.Range(z - (int)range.y, z + (int)range.y + 1);
                } while (x == randX && z == randZ && ((int)range.x != 0 || (int)range.y != 0));

                // Clamping keeps the cell on the grid: with 10 columns, randX 11 becomes 9 and -1
                // becomes 0. At an edge this can land back on the enemy's current cell.
                if (cols - 1 < randX)
                {
                    randX = cols - 1;
                }
                if (0 > randX)
                {
                    randX = 0;
                }

                if (rows - 1 < randZ)
                {
                    randZ = rows - 1;
                }
                if (0 > randZ)
                {
                    randZ = 0;
                }
                
                waitPoint = SingletonMonoBehaviour<StageManager>.instance.stageMapGrid[randX, randZ];
            }
            else
            {
                // Without a stage grid, the offset is counted in cells around the origin and
                // multiplied by gridSize. With a range of 0,0 the offset is 0.
                int randX;
                int randZ;
                do
                {
                    randX = UnityEngine.Random.Range(0 - (int)range.x, 0 + (int)range.x + 1);
                    randZ = UnityEngine.Random.Range(0 - (int)range.y, 0 + (int)range.y + 1);
                } while (randX == 0 && randZ == 0 && ((int)range.x != 0 || (int)range.y != 0));

                // With range 2,1 and gridSize 1.5,1, randX -2 and randZ 1 give the point (-3, 1).
                waitPoint = new Vector3(randX * gridSize.x, randZ * gridSize.y);
            }
            // Each waypoint is shifted by up to half a cell in x and y, then passed through the
            // camera controller's AdjustmentPoint.
            waitPoint.x += UnityEngine.Random.Range(-gridSize.x / 2, gridSize.x / 2);
            waitPoint.y += UnityEngine.Random.Range(-gridSize.y / 2, gridSize.y / 2);
            waitPoint = CameraController.instance.AdjustmentPoint(waitPoint);
            // z is set equal to the final y.
            waitPoint.z = waitPoint.y;
        }

        private bool HitCheck()
        {
            if (enemy._target == null)
            {
                Debug.LogError("enemy._target is null.");
                return false;
            }

            // Each box that contains the target adds this frame's deltaTime to reactionTimer, so
            // two overlapping boxes count a frame twice.
            foreach (HitBox item in hitBoxes)
            {
                if (item.HitCheck(enemy._target.transform.position))
                {
                    enemy.firstHitPlayerGrid = true;
                    reactionTimer += Time.deltaTime;
                    // With _reactionTime 0.3 and deltaTime 0.25, the first frame leaves 0.25 and
                    // the second reaches 0.5 and fires.
                    if (reactionTimer > enemy._reactionTime)
                    {
                        reactionTimer = 0;
                        if (forceAtk)
                        {
                            // The event name is built from the box's _AttackNum, so 3 gives
                            // ToAttack3, and it is sent by name instead of by id.
                            var suchEvent = "ToAttack" + item._AttackNum;
                            tree.SendEvent(suchEvent);
                        }
                        else
                        {
                            tree.SendEvent(success.id);
                        }
                        return true;
                    }
                }
                
            }
            return false;
        }
    }
}
