/*
 * Strikes with a hammer whose hits ignore both physical and magical defense. Awake closes the hit
 * group and Init points the aura link at the player's _weaponTop. ShakeCamera shakes after 0.1 s,
 * and each hit plays an extra sound after the base handling.
 */
using UnityEngine;

public class ThorHammerSkillFx : BaseSkillFx 
{
    public LinkTransform _AuraFxLink;

    protected override void Awake()
    {
        base.Awake();
        _WeaponCollGroup.gameObject.SetActive(false);
    }

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _AuraFxLink._TraTarget = player._weaponTop;
    }

    public void ShakeCamera()
    {
        LeanTween.delayedCall(gameObject, 0.1f, () =>
        {
            CameraController.instance._CameraShaker.DoShake(0.5f, 0.05f);
        }); 
    }
    public override void ModifyAttackValues(AttackValues attackValues)
    {
        base.ModifyAttackValues(attackValues);
        // Set after the base call, so these flags override whatever the base set.
        attackValues.phy_def_ignore = true;
        attackValues.mag_def_ignore = true;
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup)
    {
        base.OnHit(aBodyCollGroup);
        PlaySE(2, 10, 0);
    }

}
