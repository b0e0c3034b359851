/*
 * An aura child that also changes hits. Init binds the weapon collider group and calls
 * HitDeactivate. Each enable hooks OnHit into the matching PlayerAtk and sets the configured
 * damage type, which reverts to the weapon default after _effectTime. Deactivate reverts the type
 * and unhooks OnHit.
 */
using UnityEngine;

public class ArmAuraElementChildSkillFx : ArmAuraCommonChildSkillFx {

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        RegisterWeaonGroup(player);

        HitDeactivate();
    }

	protected override void OnEnable()
	{
        base.OnEnable();

        GetPlayerAtk()._ReplacedOnHit += OnHit;

        SetHitEffect(_BattleDamageType);

        LeanTween.delayedCall(gameObject, _effectTime, () =>
		{
            SetHitEffect(BattleDamageType.none);
		});
	}

	protected PlayerAtk GetPlayerAtk()
	{
		switch (_EquipWeaponType) {
			case EquipWeaponType.sword:
				return _Player._MainPlayerAtk;
			case EquipWeaponType.lance:
				return _Player._YariPlayerAtk;
			case EquipWeaponType.hammer:
				return _Player._MainPlayerAtk;
			case EquipWeaponType.knuckle:
				if (_IsMain) {
					return _Player._RHandPlayerAtk;
				} else {
					return _Player._LHandPlayerAtk;
				}
			case EquipWeaponType.wand:
				return _Player._MainPlayerAtk;
        }
        // Weapon types not listed here get null.
        return null;
	}

    public override void Deactivate()
    {
        base.Deactivate();

        SetHitEffect(BattleDamageType.none);
        GetPlayerAtk()._ReplacedOnHit -= OnHit;
    }
}
