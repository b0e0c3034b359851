/*
 * A behaviour-tree node that fires flash attacks as an enemy's shared speed counter builds up.
 * OnEnable and OnDisable hide every flash object and attack, and OnDisable also clears hits and
 * calls the enemy's speed-count disable. Each Update reads the counter kept in the enemy's monster
 * events and spends flash_speed from it for each burst, so the count lives outside this node and
 * carries over between frames.
 */
using UnityEngine;
using BehaviourMachine;


namespace BehaviourMachine {
    /// <summary>
    /// BoostAttackAction: 速度カウントに応じて攻撃判定を発生.
    /// </summary>

    [NodeInfo(category = "Extends/Move/",  icon = "Animation", description = "T")]
    public class BoostAttackAction : CharacterAction {
		[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send to the root parent when the condition is met")]
		public GameObject[] flashObject;
		public EnemyAtk[] _flashAtk = null;
		private MonsterEvents _events;
		public float flash_speed;
		public float spd_count = 1;

		public override void OnEnable() {
			base.OnEnable ();
			spd_count = 0;
			if (isEnemy) {
				if (_events == null) {
					_events = enemy._MonsterEvents;
				}
			}
			for (int i = 0; i < flashObject.Length; i++) {
				flashObject[i].SetActive (false);
			}
			for (int i = 0; i < _flashAtk.Length; i++) {
				_flashAtk [i].gameObject.SetActive (false);
			}
		}

		public override void OnDisable () {
			base.OnDisable ();
			spd_count = 0;
			for (int i = 0; i < flashObject.Length; i++) {
				flashObject[i].SetActive (false);
			}
			for (int i = 0; i < _flashAtk.Length; i++) {
				_flashAtk [i].HitDeactivate ();
				_flashAtk [i].gameObject.SetActive (false);
			}
			if (isEnemy) {
				enemy._MonsterEvents.SpeedCountDisable ();
			}
		}

		public override Status Update () {
			base.Update ();
			this.spd_count = enemy._MonsterEvents.spd_count;
			// The test is strictly greater: with flash_speed 10, a count of 25 fires and leaves
			// 15, the next frame fires again and leaves 5, and a count of exactly 10 does not
			// fire.
			if (this.spd_count >  flash_speed) {
				enemy._MonsterEvents.spd_count -= flash_speed;
                for (int i = 0; i < _flashAtk.Length; i++) {
					_flashAtk [i].gameObject.SetActive (true);
					// Deactivating before activating restarts the hit, so an attack that is
					// already live can strike again.
					_flashAtk [i].HitDeactivate ();
					_flashAtk [i].HitActivate ();
                }
				for (int i = 0; i < flashObject.Length; i++) {
                    flashObject[i].SetActive (true);
				}
			}
			// Never finishes by itself; it keeps running until the tree leaves this state.
			return(Status.Running);
		}
    }
}
