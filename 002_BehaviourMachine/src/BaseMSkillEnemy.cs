 /// <summary>
 /// Enemy skill row; no orders entries sharing an id.
 /// </summary>
 public class BaseMSkillEnemy : BaseModel {

	/** ID	 */
	public int id;

	/** 設定順	 */
	public int no;

	/** 説明文	 */
	public string about;

	/** 発生率	 */
	public int rate;

	/** 発生間隔	 */
	public int interval;

	/** 発動条件グループ	 */
	public int condition_group_id;

	/** 発動条件グループ計算タイプ	 */
	public int condition_group_calc_type;

	/** 攻撃効果	 */
	public int effect_id;
}
