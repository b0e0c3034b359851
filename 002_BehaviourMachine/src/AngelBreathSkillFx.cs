/*
 * Passes its Init arguments on to the feather child and offers calls that switch that child's
 * GameObject on or off.
 */
using UnityEngine;

public class AngelBreathSkillFx : BaseSkillFx {
    public AngelBreathChildSkillFx _featherFx;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _featherFx.Init(player, skillId, slot_no, lv);
    }

    public void StartFeatherFx()
	{
        _featherFx.gameObject.SetActive(true);
	}

	public void StopFeatherFx()
	{
        _featherFx.gameObject.SetActive(false);
	}
}
