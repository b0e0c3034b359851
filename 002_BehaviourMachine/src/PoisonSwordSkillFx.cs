/*
 * Poison sword buff that listens to the player's damage-modifying event for _effectTime seconds
 * once started. Init forwards to the child and copies _delayTimeToApply into the base button
 * delay. Deactivate cancels this object's tweens, including the pending end call, and
 * unsubscribes.
 */
using UnityEngine;
using UniRx;

public class PoisonSwordSkillFx : BaseSkillFx
{
    public PoisonSwordChildSkillFx _childFx;
    public float _delayTimeToApply;
    public GameObject _finishAtkFxObj;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _childFx.Init(player, skillId, slot_no, lv);

        _delayTimeForOnButton = _delayTimeToApply;
    }

    public void StartFx()
    {
        // Remove-then-add keeps a single subscription when StartFx is called again.
        _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        _Player.OnEnemyDamageEvents.ModifyDamageValue += ModifyDamageValue;

        LeanTween.delayedCall(gameObject, _effectTime, () =>
        {
            Deactivate();
        });


    }

    void ModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy)
    {
        // Leaves the damage unchanged. It shows the finish effect one unit above the enemy only on
        // a finishing attack with positive damage, and only if the effect is not already shown.
        if (_Player._isFinishAttack && damage > 0 && !_finishAtkFxObj.activeSelf)
        {
            _finishAtkFxObj.transform.position = enemy.transform.position + new Vector3(0, 1, 0);
            _finishAtkFxObj.SetActive(true);
        }
    }

    public void Deactivate()
    {
        LeanTween.cancel(gameObject);

        if (_Player != null && _Player.OnEnemyDamageEvents != null)
            _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
    }

    public override void CancelEffect(BattleCharacter target)
    {
        base.CancelEffect(target);

        // Only a cancel aimed at this player ends the buff.
        if (target == _Player)
        {
            Deactivate();
        }
    }
}
