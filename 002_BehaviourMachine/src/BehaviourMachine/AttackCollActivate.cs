/*
 * Each tick, depending on set_activate, either makes sure the attack object is active and restarts
 * its hit, or ends the hit and deactivates the object; it always returns Running.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Set/", icon = "Animation", description = "T")]
	public class AttackCollActivate : CharacterAction
	{
		public EnemyAtk attack_call;

		public bool set_activate = true;

		
		public override void OnEnable()
		{
			base.OnEnable();
		}

		public override Status Update()
		{
			base.Update();
			if (this.set_activate)
			{
				if (!this.attack_call.gameObject.activeSelf)
				{
					bool activeSelf;
					do
					{
						this.attack_call.gameObject.SetActive(true);
						activeSelf = this.attack_call.gameObject.activeSelf;
					}
					while (!activeSelf);
				}
				// HitDeactivate before HitActivate makes every tick re-run activation, not just
				// the first.
				this.attack_call.HitDeactivate();
				this.attack_call.HitActivate();
			}
			else
			{
				this.attack_call.HitDeactivate();
				if (this.attack_call.gameObject.activeSelf)
				{
					this.attack_call.gameObject.SetActive(false);
				}
			}
			return Status.Running;
		}
	}
}
