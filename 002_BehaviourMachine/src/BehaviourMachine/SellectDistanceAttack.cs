/*
 * Sends one event for each rectangle that contains the target's local x and y, with eventArr[i]
 * paired to rectArr[i], and keeps running.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [System.Serializable]
    [NodeInfo(
        category = "Extends/Condition/",
        icon = "Math",
        description = "T"
    )]
    public class SellectDistanceAttack : CompositeNode
    {
        //操作対象となるGameObjectの変数.
        [VariableInfo(requiredField = false, nullLabel = "Use Point")]
        public GameObjectVar target;

		//昇順に並べてください。
		public FsmEvent[] eventArr;
		public RectVar[] rectArr;

        private CharacterComponent character;

        public SellectDistanceAttack()
        {
        }

        //ターゲットのビヘイビアを取得する.
        public override void Reset()
        {
            target = new ConcreteGameObjectVar();
        }

        //トリガーレンジの実行結果を返す.
        public override Status Update()
        {
			Vector2 Pos = new Vector2(0, 0);
			// With no target the point stays at the origin, so rectangles containing (0, 0) still
			// fire.
			if (!target.isNone) {
				Pos = target.Value.transform.localPosition;
				if (character == null) {
					character = target.Value.GetComponent<CharacterComponent>();
				}
			}

			// Every containing rectangle sends its event, not only the first; eventArr needs at
			// least as many entries as rectArr.
			for (var i = 0; i < rectArr.Length; i++) {
				if (rectArr[i].Value.Contains(Pos)) {
					owner.root.SendEvent(eventArr[i].id);
				}
			}

			return Status.Running;
        }
    }
}
