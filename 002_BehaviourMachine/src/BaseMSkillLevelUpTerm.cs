 /// <summary>
 /// Growth correction applied during a named period.
 /// </summary>
 public class BaseMSkillLevelUpTerm : BaseModel {

	/** ID	 */
	public int id;

	/** 名称	 */
	public string	name;

	/** 成長値補正値	 */
	public int correction;

	/** 開始	 */
	public string from_at;

	/** 終了	 */
	public string to_at;
}
