/*
 * Evaluates an enemy skill's use conditions with one subclass per condition type. factory reads
 * the row's condition_type_id and builds the matching detail. The caller then calls Check to test
 * the condition, and may call ConditionReset, which does nothing unless a subclass overrides it.
 */
using UnityEngine;

/// <summary>
/// 各条件詳細の基底クラス
/// </summary>
public abstract class BaseSkillEnemyConditionDetail
{
  protected MSkillEnemyCondition _Data;
  protected EnemySkill _Skill;
  protected EnemyCharacter _Enemy;

  public int conditionId
  {
    get { return _Data.id; }
  }

  /// <summary>
  /// 条件判定
  /// </summary>
  public abstract bool Check();

  public BaseSkillEnemyConditionDetail( EnemySkill skill, MSkillEnemyCondition data )
  {
    _Skill = skill;
    _Data = data;
    // The owning enemy is reached through the skill's manager, so skill and its _Manager must be
    // non-null when this runs.
    _Enemy = skill._Manager._parent;
  }

  public virtual void ConditionReset()
  {
  }

  public static BaseSkillEnemyConditionDetail factory( EnemySkill skill, MSkillEnemyCondition data )
  {
    BaseSkillEnemyConditionDetail ins = null;
    switch ( (SkillEnemyConditionDetailType)data.condition_type_id )
    {
      case SkillEnemyConditionDetailType.HpRangeInner:
        ins = new HPRangeInnerConditionDetail( skill, data );
        break;
      case SkillEnemyConditionDetailType.FmsState:
        ins = new FmsStateConditionDetail( skill, data );
        break;
      case SkillEnemyConditionDetailType.TimeElapsedNotStateAbnormal:
        ins = new TimeElapsedNotStateAbnormalConditionDetail( skill, data );
        break;
    }
    // Any id outside the three handled types leaves ins null, and the method throws here instead
    // of returning null.
    if ( ins == null )
    {
      throw new UnityException( "unknown condition_type(SkillConditionDetailType)." );
    }

    return ins;
  }

}
