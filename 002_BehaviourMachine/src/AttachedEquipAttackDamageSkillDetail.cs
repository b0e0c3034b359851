/// <summary>
/// Damage bonus that applies only while the equipment slot this skill belongs to (main or sub) is
/// the active one.
/// </summary>
public class AttachedEquipAttackDamageSkillDetail : AttackDamageSkillDetail
{
	private bool? _attachedEquipIsMain;

	public AttachedEquipAttackDamageSkillDetail(BaseSkillFx skillFx) : base(skillFx)
	{
		// A slot name containing neither "main" nor "sub" leaves this null, so no bonus is ever
		// applied.
		if (skillFx._SlotNo.Contains("main"))
		{
			_attachedEquipIsMain = true;
		}
		else if (skillFx._SlotNo.Contains("sub"))
		{
			_attachedEquipIsMain = false;
		}
	}

	protected override void ModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy)
	{
		if (_attachedEquipIsMain.HasValue)
		{
			if (player._PlayerEvents._isMainEquiped == _attachedEquipIsMain && _attachedEquipIsMain.HasValue)
			{
				if (CheckEnemyState(enemy))
				{
					// A _ChangedValue of 0.2 turns 100 damage into 120.
					damage = damage * (1f + _ChangedValue);
					BaseRunAppliedActions(player);
				}
			}
		}
	}

	protected override void RunAppliedActions(BattleCharacter chara)
	{
		// 디버프대미지 스킬은 처음 스킬강화 시, 주/보조장비에 따라 따로 보여줌.
		// 하지만 실제 스킬처럼 AddStatus가 일어나지 않고, 강화가 적용되었음을 보여줌.
		// 따라서 base.RunAppliedActions를 override.
	}
}
