/*
 * Initialises its child shot effect with the same arguments, and StartShot enables that child,
 * which then runs its own flight.
 */
using UnityEngine;

public class EnergyMineShotSkillFx : BaseSkillFx
{
	public EnergyMineShotChildSkillFx _ShotFx;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		_ShotFx.Init(player, skillId, slot_no, lv);
	}

	public void StartShot()
	{
		_ShotFx.gameObject.SetActive(true);
	}
}
