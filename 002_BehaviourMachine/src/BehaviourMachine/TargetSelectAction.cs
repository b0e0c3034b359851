/*
 * Sets the enemy's target to the nearest ally body found within 20 units of the tree's object. The
 * search repeats on every Update, on the master client only, and the node never finishes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
   [NodeInfo(
       category = "Extends/Action/", //なんか一文字でも違うとエラーになるので入力に注意
       icon = "Animation",
       description = "T"
   )]
    public class TargetSelectAction : CharacterAction
    {
        public GameObject target;
        public string tag = "Player";

        public TargetSelectAction() { }

        public override void Reset()
        {
            base.Reset();
            tag = "Player";
        }
        public override Status Update()
        {
            if (PhotonNetwork.isMasterClient)
            {
                Select();
            }

            return Status.Running;
        }
        private void Select()
        {
            int layerMask;

            // レイヤーを設定して探索
            layerMask = 1 << Constants.LAYER_ALLY_BODY;

            // Distances use Vector2, so only x and y decide which collider is nearest.
            Collider[] cols = Physics.OverlapSphere(tree.gameObject.transform.position, 20.0f,layerMask);
            float dis = float.MaxValue;
            Collider findCol = null;
            foreach (Collider col in cols)
            {
                if (dis > Vector2.Distance(tree.gameObject.transform.position, col.transform.position))
                {
                    findCol = col;
                    dis = Vector2.Distance(tree.gameObject.transform.position, col.transform.position);
                }
            }
            // When nothing is found, target and enemy._target keep their previous values.
            if (findCol)
            {
                // The collider's parent object, not the collider's own object, becomes the target.
                target = findCol.transform.parent.gameObject;
                enemy._target = target;
            }
        }

    }
}
