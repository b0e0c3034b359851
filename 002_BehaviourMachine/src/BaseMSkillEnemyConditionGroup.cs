 /// <summary>
 /// Plain data row of two integers, id and condition_group_id, without logic.
 /// </summary>
 public class BaseMSkillEnemyConditionGroup : BaseModel {

	/** ID	 */
	public int id;

	/** 発動条件グループ	 */
	public int condition_group_id;
}
