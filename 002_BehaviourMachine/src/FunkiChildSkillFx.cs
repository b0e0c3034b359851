/*
 * Arm-aura child that hooks the player's enemy-damage event while active. The handler leaves
 * damage unchanged. The first hit applies _SkillDetail1 to the player's main body group and sets a
 * flag, and every hit plays a sound. The flag travels in SyncCurrentFxState; on the receiving side
 * it re-hooks the handler and, if set, re-applies the detail, so the receiver matches the sender.
 * Deactivate unhooks the handler and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class FunkiChildSkillFx : ArmAuraCommonChildSkillFx
{
    private bool _appliedParamUp = false;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Removing before adding keeps exactly one subscription when the object is enabled
        // repeatedly.
        _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        _Player.OnEnemyDamageEvents.ModifyDamageValue += ModifyDamageValue;
    }

    /// <summary>
    /// Damage is left unchanged. The first damage event applies the skill detail; each one plays
    /// the sound.
    /// </summary>
    private void ModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy)
    {
        // ----- 스킬 적용
        if (_appliedParamUp == false)
        {
            _SkillDetail1.Apply(_Player.MainBodyGroup);
        }

        PlaySE(2, 24);

        _appliedParamUp = true;
    }

    public override void Deactivate()
    {
        base.Deactivate();

        if (_Player != null && _Player.OnEnemyDamageEvents != null)
        {
            _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        }

        _appliedParamUp = false;
    }

    public override void SyncCurrentFxState(Dictionary<string, object> data)
    {
        // Inactive effects return before adding anything, so the base sync is skipped as well.
        if (gameObject.activeSelf == false) return;

        if (data == null)
        {
            data = new Dictionary<string, object>();
        }

        // Dictionary.Add throws if the caller's dictionary already holds this key.
        data.Add("applied_param_up", _appliedParamUp);

        base.SyncCurrentFxState(data);
    }

    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        base.ReceiveCurrentFxSync(data);
        
        _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        _Player.OnEnemyDamageEvents.ModifyDamageValue += ModifyDamageValue;

        // A missing key here throws KeyNotFoundException, so the sender must have written it in
        // SyncCurrentFxState.
        bool appliedParamUp = (bool) data["applied_param_up"];
        if (appliedParamUp)
        {
            _SkillDetail1.Apply(_Player.MainBodyGroup);

            _appliedParamUp = true;
        }
    }
}
