/*
 * Swoops the enemy past its target on a sideways path, then levels it to the target's height.
 * OnEnable fixes the speed and picks the horizontal side from where the target stands. Each Update
 * aims at the target plus offset, drops the vertical part of the offset once the enemy has crossed
 * the target, and sends trueEvent when the two heights are within SNEAK_ACTION_END_Y_POSITION.
 */
using UnityEngine;


namespace BehaviourMachine
{
    /// <summary>
    /// ハーピーの急降下用
    /// </summary>
    [NodeInfo(category = "Character/")]
    public class HarpySneakAction : CharacterAction
    {
        const float SNEAK_ACTION_END_Y_POSITION = 0.1f;

        public FsmEvent trueEvent;
        public FsmEvent falseEvent;
        public bool _isRun;
        private float speed = 1f;

        /// <summary>
        /// Aim offset from the target: x toward the far side of the target, and y on the enemy's
        /// side of it until the crossing.
        /// </summary>
        public Vector2 offset = new Vector2(3f, 1f);
        private Vector2 direction = Vector2.zero;

        private bool isHarfOver = false;

        public float speedFactor = 1f;

        public HarpySneakAction()
        {
        }

        public override void OnEnable()
        {
            base.OnEnable();

            if (_isRun)
            {
                speed = enemy._runSpeed * speedFactor;
            }
            else
            {
                speed = enemy._walkSpeed * speedFactor;
            }

            isHarfOver = false;

            // direction.x is -1 when the target is left of the enemy and 1 otherwise, and stays
            // fixed for the whole swoop; direction.y is recomputed on every Update.
            direction = new Vector2(
                    enemy._target.transform.position.x < enemy.transform.position.x ? -1 : 1,
                    1);
        }

        public override Status Update()
        {
	        Status base_status = base.Update();

	        if (battleChara._stopMove)
	        {
		        return base_status;
	        }

            // On clients other than the master, with the network character enabled, the position
            // is left untouched.
            if (PhotonNetwork.isMasterClient == false && enemy.networkCharacter.enabled)
            {
	            return base_status;
            }

            Vector3 targetPosition = enemy._target.transform.position;
            Vector3 enemyPosition = enemy.transform.position;

            // 既定位置を超えたかどうか
            isHarfOver = HarfOver(targetPosition, enemyPosition);

            // y座標を決定
            direction.y = (targetPosition.y < enemyPosition.y) ? 1 : -1;

            // With the enemy at (0, 4), the target at (5, 0) and offset (3, 1), the aim is (8, 1)
            // before the crossing. Once the enemy's x passes 5 the aim becomes (8, 0). trueEvent
            // is then sent on each frame the y values are within 0.1, and the move still happens
            // on that frame.
            if (isHarfOver)
            {
                // 既定位置を超えたらプレイヤーの高さに合わせる
                if (Mathf.Abs(targetPosition.y - enemyPosition.y) < SNEAK_ACTION_END_Y_POSITION)
                {
                    // プレイヤーと同じ高さになったらアクション終了
                    tree.fsm.SendEvent(trueEvent.id);
                }
            }
            else
            {
                targetPosition.y += offset.y * direction.y;
            }

            // プレイヤーの既定位置にセットする
            targetPosition.x += offset.x * direction.x;

            // 敵をプレイヤーの方に動かす
            enemy.transform.position = Vector3.MoveTowards(enemyPosition, targetPosition, speed * Time.deltaTime);

            return base_status;
        }

        public bool HarfOver(Vector3 playerPostion, Vector3 enemyPosition)
        {
            // Once crossed, the target stays crossed for the rest of the activation.
            if (isHarfOver)
            {
                return true;
            }

            // 右向きかどうか
            if (direction.x > 0)
            {
                // Facing right, crossing means the target is now left of the enemy; facing left,
                // it means the reverse.
                if (playerPostion.x < enemyPosition.x)
                {
                    return true;
                }
            }
            else
            {
                if (playerPostion.x > enemyPosition.x)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
