 /// <summary>
 /// Enemy attack effect with a string argument.
 /// </summary>
 public class BaseMSkillEnemyEffect : BaseModel {

	/** ID	 */
	public int id;

	/** 攻撃効果	 */
	public int effect_type_id;

	/** 引数	 */
	public string param;
}
