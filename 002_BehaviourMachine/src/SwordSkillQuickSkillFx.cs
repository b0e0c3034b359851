/*
 * After the base Init, sets the animator's is_high flag to true.
 */
using UnityEngine;

public class SwordSkillQuickSkillFx : IconSkillFx
{
	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);

		_Anim.SetBool("is_high", true);
	}
}
