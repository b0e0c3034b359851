/// <summary>
/// How enemy skill conditions combine; the @ only lets or and and be used as identifiers.
/// </summary>
public enum EnemySkillConditionsCalcType {
 none = 0,
 @or = 1,
 @and = 2,
}
