/*
 * Turns an enemy to face a given target, or the nearest enemy-body collider within 4 units when no
 * target is set. Turning waits until the stage leaves its initial wait state. It runs only on the
 * master client or when the enemy's network sync is disabled, and the node always keeps running.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "Animation",
        description = "T"
    )]
    public class TurnAroundAction : CharacterAction
    {

        //操作対象となるGameObjectの変数.
        public GameObjectVar target;

        public TurnAroundAction() { }

        //ターゲットのビヘイビアを取得する.
        public override void Reset()
        {
            target = new ConcreteGameObjectVar();
        }

        //トリガーレンジの実行結果を返す.
        public override Status Update()
        {
            if (!SingletonMonoBehaviour<StageManager>.instance._InitialWaitState)
            {
                if (PhotonNetwork.isMasterClient || enemy.networkCharacter.enabled == false)
                {
                    if (!target.isNone && target.Value != null)
                    {
                        // Compares local x; equal positions face right (1).
                        enemy._direction = enemy.transform.localPosition.x > target.Value.transform.localPosition.x ? -1 : 1;
                    }
                    else
                    {
                        AutoHurimuki();
                    }
                }
            }

            return Status.Running;
        }
        
        // Before Action.
        private void AutoHurimuki() {
            int layerMask;

            // レイヤーを設定して探索
            layerMask = 1 << Constants.LAYER_ENEMY_BODY;

            // The nearest collider is measured with Vector2, ignoring z.
            Collider[] cols = Physics.OverlapSphere(enemy.transform.position, 4.0f,layerMask);
            float dis = float.MaxValue;
            Collider findCol = null;
            foreach (Collider col in cols)
            {
                if (dis > Vector2.Distance(enemy.transform.position, col.transform.position))
                {
                    findCol = col;
                    dis = Vector2.Distance(enemy.transform.position, col.transform.position);
                }
            }
            if (findCol)
            {
                // Equal x here faces left (-1), unlike the target branch above.
                if (enemy.transform.position.x < findCol.transform.position.x)
                {
                    enemy._direction = 1;
                }
                else
                {
                    enemy._direction = -1;
                }
            }
        }

    }
}
