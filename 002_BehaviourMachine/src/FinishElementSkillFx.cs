using UnityEngine;

/// <summary>
/// Aura skill that hooks the player's enemy-damage event while it is active. When a finishing
/// attack deals positive damage, it places the finish-attack object 1 unit above the enemy and
/// shows it. StartAura cancels any running timer, subscribes once, and schedules Deactivate after
/// _effectTime. Deactivate, and CancelEffect on the user, remove the subscription and hide the
/// object.
/// </summary>
public class FinishElementChildSkillFx : ArmAuraCommonChildSkillFx {

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
    }

}

public class FinishElementSkillFx : ArmAuraCommonSkillFx {
    #region inspector

    [SerializeField] private GameObject _finishAtkObj;
    [SerializeField] private float _delayTimeToApply;

    #endregion inspector

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv) {
        base.Init(player, skillId, slot_no, lv);
        // Copies the serialized delay into the inherited _delayTimeForOnButton after base setup.
        _delayTimeForOnButton = _delayTimeToApply;
    }


    public override void StartAura() {
        base.StartAura();

        // Restarting the aura drops the previous deactivate timer, so the new _effectTime counts
        // from now.
        if (LeanTween.isTweening(this.gameObject)) {
            LeanTween.cancel(this.gameObject);
        }

        // Removing before adding keeps exactly one subscription when StartAura runs again before
        // Deactivate.
        _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        _Player.OnEnemyDamageEvents.ModifyDamageValue += ModifyDamageValue;

        LeanTween.delayedCall(gameObject, _effectTime, () => { Deactivate(); });
    }

    private void ModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy) {
        // The activeSelf check shows the object at most once until Deactivate hides it; the damage
        // value passed by ref is left unchanged.
        if (_Player._isFinishAttack && damage > 0.0f && !_finishAtkObj.activeSelf) {
            _finishAtkObj.transform.position = enemy.transform.position + new Vector3(0.0f, 1.0f, 0.0f);
            _finishAtkObj.SetActive(true);
        }
    }

    public void Deactivate() {
        LeanTween.cancel(gameObject);
        _finishAtkObj.SetActive(false);

        if (_Player != null && _Player.OnEnemyDamageEvents != null) {
            _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        }
    }

    public override void CancelEffect(BattleCharacter target) {
        base.CancelEffect(target);

        // スキル使用者が対象に入ってたらオーラを消して終わり
        if (target == _Player) {
            Deactivate();
        }
    }
}
