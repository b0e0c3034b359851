/*
 * Parent for one or two arm aura children. Init links the first aura to the weapon hand, or for
 * knuckles links both auras to the right and left hand tips. StartAura restarts them by switching
 * them off and on. Sync sends only the first aura's state, while receiving and cancelling reach
 * the second aura only for knuckles.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmAuraCommonSkillFx : BaseSkillFx {
	public ArmAuraCommonChildSkillFx _aura1Fx;
	public ArmAuraCommonChildSkillFx _aura2Fx;
	public LinkTransform _aura1Link;
	public LinkTransform _aura2Link;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _aura1Fx.Init(player, skillId, slot_no, lv);

        // This check reads _EquipWeaponType before it is reassigned from the skill data at the end
        // of Init.
        if (_EquipWeaponType == EquipWeaponType.knuckle)
        {
            _aura2Fx.Init(player, skillId, slot_no, lv);

            _aura1Link._TraTarget = _Player._r_hand_tip;
            _aura2Link._TraTarget = _Player._l_hand_tip;
        }
        else
        {
            _aura1Link._TraTarget = _Player._weaponHand;
        }

        _EquipWeaponType = _SkillData.GetEquipWeaponType();
    }

    public virtual void StartAura()
	{
		if (_aura1Fx.gameObject.activeSelf) {
			// Turning the aura off first makes OnEnable run again, so a repeated StartAura
			// restarts the timer.
			_aura1Fx.gameObject.SetActive(false);
		}
		_aura1Fx.gameObject.SetActive(true);

		if (_EquipWeaponType == EquipWeaponType.knuckle) {
			if (_aura2Fx.gameObject.activeSelf) {
				_aura2Fx.gameObject.SetActive(false);
			}
			_aura2Fx.gameObject.SetActive(true);
		}
    }

    /// <summary>
    /// Loads the shared arm aura prefab, instantiates it at this object and disables its _Fsm. It
    /// then takes that copy's aura children and links as this object's own.
    /// </summary>
    protected void InstantiateBaseAuraPref(out ArmAuraCommonSkillFx auraTopFx)
    {
        GameObject baseAuraPref = SingletonMonoBehaviour<ResourceManager>.instance.getResource<GameObject>("prefab_skill", "arm_aura_b", false);
        GameObject aura = Instantiate(baseAuraPref) as GameObject;
        aura.ResetTransform(gameObject);
        auraTopFx = aura.GetComponent<ArmAuraCommonSkillFx>();
        auraTopFx._Fsm.enabled = false;

        _aura1Fx = auraTopFx._aura1Fx;
        _aura1Link = auraTopFx._aura1Link;
        _aura2Fx = auraTopFx._aura2Fx;
        _aura2Link = auraTopFx._aura2Link;
    }

    public void RegisterWeaponTypeToFilterList(EquipWeaponType type) {
        _aura1Fx._weaponTypeFilterList.Add(type);
        // The second aura is optional, so it is only filtered when present.
        if (_aura2Fx != null) {
            _aura2Fx._weaponTypeFilterList.Add(type);
        }
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        _aura1Fx.Deactivate();

        if (_EquipWeaponType == EquipWeaponType.knuckle)
        {
            _aura2Fx.Deactivate();
        }
    }

    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        _aura1Fx.SyncCurrentFxState(data);
    }

    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        _aura1Fx.ReceiveCurrentFxSync(data);

        if (_EquipWeaponType == EquipWeaponType.knuckle)
        {
            _aura2Fx.ReceiveCurrentFxSync(data);
        }
    }
}
