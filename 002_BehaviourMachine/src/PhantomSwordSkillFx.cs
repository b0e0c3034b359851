/*
 * Forwards init and both sync calls to its single phantom sword child, and enables that child on
 * StartSwordFx. The child is ended on CancelEffectAll. It is also ended on a weapon change when
 * the player's main-equipped flag differs from whether this skill sits in the main slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;

public class PhantomSwordSkillFx : BaseSkillFx
{
    public PhantomSwordChildSkillFx _swordFx;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _swordFx.Init(player, skillId, slot_no, lv);
    }

    public void StartSwordFx()
    {
        _swordFx.gameObject.SetActive(true);
    }

    public override void WeaponChange()
    {
        base.WeaponChange();

        // True when the main active skill slot holds this skill's id.
        bool isMainEquiped = _Player._activeSkillInfoMain.skillId == _SkillData.id;

        if (_Player._PlayerEvents._isMainEquiped != isMainEquiped)
        {
            _swordFx.Deactivate();
        }
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        _swordFx.Deactivate();
    }

    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        _swordFx.SyncCurrentFxState(data);
    }

    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        _swordFx.ReceiveCurrentFxSync(data);
    }
}
