/*
 * Activates one more element object for the player. It takes the first inactive entry in the
 * parent's PlayerEvents._elementsList, places it in a row by the player's element count and
 * switches it on. All the work happens in OnEnable, and Update stays Running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "Action",
        description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
        url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html")]
    public class CreateElement : CharacterAction
    {
        [VariableInfo(requiredField = false, nullLabel = "Use Self")]
        private GameObjectVar parent;

        public CreateElement()
        {
        }

        public override void Reset()
        {
            // The default parent is the node's own game object.
            parent = new ConcreteGameObjectVar(self);
        }

        public override void OnEnable()
        {
            // base.OnEnable runs only while character is still unset.
            if (character == null)
            {
                base.OnEnable();
            }

            // An unset parent falls back to the object above the tree's transform.
            if (parent.Value == null)
            {
                parent.Value = tree.transform.parent.gameObject;
            }
            
            List<GameObject> elements = parent.Value.GetComponent<PlayerEvents>()._elementsList;
            foreach (GameObject element in elements)
            {
                if (element.activeSelf)
                {
                    // すでにアクティブな場合はスキップ
                    continue;
                }

                // 発射時に処理するBehaviorMachineActionを止める
                MagicBullet bullet = element.GetComponent<MagicBullet>();
                bullet.useScript = false;

	            // エレメントに初期値を設定
                Vector3 temp = new Vector3(-(1f * player._eCount), 3.5f, 0f);
                // Each element sits one unit further left: with _eCount 0 it goes to local x 0,
                // and with 2 to x -2, always at height 3.5.
                element.transform.localPosition = temp;
	            element.SetActive(true);
                // The count rises only when an element is activated, and the return stops after
                // one. If every element is already active, nothing changes.
                player._eCount++;
                return;
	        }
        }

        public override Status Update()
        {
            return Status.Running;
        }
    }
}
