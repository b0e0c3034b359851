 /// <summary>
 /// Skill point coefficient and multiplier applied during a period.
 /// </summary>
 public class BaseMWeaponSkillTerm : BaseModel {

	/** id	 */
	public int id;

	/** スキルポイント獲得係数	 */
	public int coefficient;

	/** ターム中1回の得たスキルポイントにかける倍率	 */
	public int multi;

	/** 開始	 */
	public string from_at;

	/** 終了	 */
	public string to_at;
}
