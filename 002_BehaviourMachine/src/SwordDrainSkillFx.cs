/// <summary>
/// Before the base Init, gets an extra aura from InstantiateBaseAuraPref and registers sword in its
/// weapon filter list.
/// </summary>
public class SwordDrainSkillFx : ArmAuraCommonSkillFx
{
	private ArmAuraCommonSkillFx _auraTopFx;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		InstantiateBaseAuraPref(out _auraTopFx);

		_auraTopFx.RegisterWeaponTypeToFilterList(EquipWeaponType.sword);

		base.Init(player, skillId, slot_no, lv);
	}
}
