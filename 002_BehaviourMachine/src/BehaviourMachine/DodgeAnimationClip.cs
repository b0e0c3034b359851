/*
 * Builds the dodge animation name from the equipped weapon's prefix, the base name and a direction
 * suffix. Characters that are not players use the base name unchanged.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Animation/",
		icon = "Animation",
		description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
		url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
	public class DodgeAnimationClip : PlayAnimationClip
	{
		public DodgeAnimationClip() : base () {}
		
		public override string GetAnimationName()
		{
			if (player != null)
			{
				// The product is non-negative when facing and dodge X agree or either is zero. For
				// example, facing -1 and dodge X -1 give 1, so the suffix is "_forward".
				string direction = player._direction * player._DodgeDirection.x >= 0f ? "_forward" : "_back";
				string animationName = string.Empty;
				
				if (player._PlayerEvents._isMainEquiped)
				{
					// The prefix comes from the main weapon when it is equipped, otherwise from
					// the sub weapon.
					animationName = MEquip.GetEquipWeaponPrefix (player._CurrentMainWeaponEquipId) + base.GetAnimationName() + direction;
				}
				else 
				{
					animationName = MEquip.GetEquipWeaponPrefix (player._CurrentSubWeaponEquipId) + base.GetAnimationName() + direction;
				}
				return animationName;
			}
			return base.GetAnimationName();
		}
	}//DodgeAnimationClip class
}//BehaviourMachine namespace
