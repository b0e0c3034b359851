/*
 * Each Update turns the character toward x = 0: left of 0 it faces 1, right of 0 it faces -1, and
 * exactly at 0 the direction is kept; it always returns Running.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
    /// <summary>
    /// BossDirectionCheck: 画面中央を基準に向きを設定.
    /// </summary>

    [NodeInfo(category = "Extends/Enemy/")]
    public class BossDirectionCheck : CharacterAction {
		public override Status Update () {
			base.Update();
			if (character._direction < 1) {
				if (character.transform.position.x < 0) {
					character._direction = 1;
				}
			}
			if (character._direction > -1) {
				
				if (character.transform.position.x > 0) {
					character._direction = -1;
				}
			}
			return(Status.Running);
		}
    }
}
