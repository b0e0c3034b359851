/*
 * Turns a skill into a ranged hit. The constructor marks its weapon collider group long_range.
 * ApplyToEnemy builds AttackValues from the caster's attack stats and the detail's percentages,
 * and delivers them through the weapon group or, when there is none, directly from the player.
 */
using UnityEngine;

public class MissileSkillDetail : BaseSkillDetail {
  public MissileSkillDetail( BaseSkillFx skillFx ) : base( skillFx )
  {
    // 遠距離武器化
    if (skillFx._WeaponCollGroup != null)
    {
      skillFx._WeaponCollGroup.atkType = AtkType.long_range;
    }
  }

  public override void Init() {
  }

  protected override void ApplyInternal(
      BodyCollGroup target ) {
    // Hits are applied only on the client where the caster isMe; on other clients the whole apply
    // is skipped.
    if ( _SkillFx._Player.isMe ) {
      base.ApplyInternal( target );
    }
  }

  protected override void ApplyToEnemy(
      EnemyBodyGroup enemyBody ) {

    base.ApplyToEnemy( enemyBody );
    var player = _SkillFx._Player;
    var battleParam = player._BattleParam;

    var atkType = (SkillElementType)_SkillFx._SkillData.attribute_type;
    // Both values are percentages: a coefficient of 120 gives 1.2.
    float pow = _SkillDetailData.coefficient * 0.01f;
    float dmgFac = _SkillDetailData.damage_factor * 0.01f;
    // Missile damage is scaled by the wave enemy's percentage rate: 200 at a rate of 150 gives
    // 300.
    float missileInitDmg = _SkillDetailData.missile_damage * ( enemyBody._Enemy._mQuestMapBattleWaveEnemy.skill_missile_damage_rate * 0.01f ); // 倍率ブレ
    // Multiplication binds first, so the detail's element is scaled by the caster's element
    // multiplier before it is added to the base element.
    Element element = battleParam.element + _SkillDetailData.GetElement() 
                                           * player._BattleParamMul.element;
    AttackValues atkValue = new AttackValues( 
          battleParam.atk,
          battleParam.spell_atk,
          atkType, element, missileInitDmg, pow, dmgFac, true);

    if (_SkillFx._WeaponCollGroup != null)
    {
      enemyBody.OnDamage(atkValue, _SkillFx._WeaponCollGroup, _SkillFx._ActionFactor);
    }
    else
    {
      enemyBody.OnDamage( atkValue, _SkillFx._Player, _SkillFx._ActionFactor,
          BattleDamageType.beated );
    }
  }
}
