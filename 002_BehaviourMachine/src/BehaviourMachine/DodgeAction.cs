/*
 * Dodge built on BoostAction. OnEnable cancels an attack chain that has reached its weapon
 * maximum, stores the dodge direction, extends invincibility and counts the dodge. While the
 * inherited count is above zero, Update moves the local player along that direction; for any other
 * player it sends onSuccess instead.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Animation",
		description = "T"
	)]
	public class DodgeAction : BoostAction
	{
		private Vector3 direction;
		
		public DodgeAction()
		{
		}
		
		public override void OnEnable()
		{
			base.OnEnable();
			
			if (player != null)
			{
				var equipType = player._PlayerEvents._isMainEquiped ? player._StateSwitcher._CurrentWeaponType : player._StateSwitcher._CurrentSubWeaponType;
				var currentMaxAttack = MEquip.GetEquipWeaponMaxAttack( equipType );
				// Cancels only after at least 3 attacks and when the chain count equals the
				// equipped weapon's maximum attack count.
				if (player.AttackSequenceCount >= 3 && player._CurrentWeaponChainCount == currentMaxAttack)
				{
					player.CancelAttackSequence(false);
				}
				
				direction = player._DodgeDirection;
				
				// A skill ratio of 2 gives 0.5 s. Invincibility is only raised to this value,
				// never shortened.
				var dodgeTime = 0.25f * player.invincibleTimeSkillRatio;
				if ( player.invincibleTime < dodgeTime )
				{	
					player.invincibleTime = dodgeTime;
					player.isFlashing = false;
				}
				
				player.DodgeCount ++;
			}
		}
		
		public override Status Update()
		{
			if (character.IsPausing()) return Status.Running;
			
			// The count only runs down while the character is not paused.
			if ((count -= Time.deltaTime) > 0f)
			{
				if ( PlayerCharacter.LocalPlayer == player )
				{
					var value = direction * (move * easing.Update());
					player.actualTransform.AddPositionX(value.x);
					// Vertical movement is halved relative to horizontal.
					player.actualTransform.AddPositionY(value.y * 0.5f);
				}
				else
				{
					if (onSuccess.id != 0)
						owner.root.SendEvent(onSuccess.id);
				}
			}
			return Status.Running;
		}
	}
}
