/*
 * Copies the serialized delay into the button delay after the base Init.
 */
using UnityEngine;

public class SwordBoostSkillFx : BaseSkillFx
{
	[SerializeField]
	private float _delayTimeToApply;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		_delayTimeForOnButton = _delayTimeToApply;
	}
}
