/// <summary>
/// Kind of an enemy skill effect (m_skill_enemy_effect effect_type_id); the numbers are those of
/// MSkillEnemyEffect.SkillEffectType (HpRecovery and AddAIEvect).
/// </summary>
public enum SkillEnemyEffectType
{
	HpRecover = MSkillEnemyEffect.SkillEffectType.HpRecovery,
	FsmEvent = MSkillEnemyEffect.SkillEffectType.AddAIEvect,
}
