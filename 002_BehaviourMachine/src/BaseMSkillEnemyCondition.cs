 /// <summary>
 /// Enemy skill condition; param holds several arguments packed into one string.
 /// </summary>
 public class BaseMSkillEnemyCondition : BaseModel {

	/** ID	 */
	public int id;

	/** 発動条件種別 .m_skill_enemy_condition_type	 */
	public int condition_type_id;

	/** 引数(複数)	 */
	public string param;
}
