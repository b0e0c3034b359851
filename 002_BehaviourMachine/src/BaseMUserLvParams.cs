 /// <summary>
 /// Stats gained at a user level and the status points it costs; the stagger and down columns are
 /// marked unused.
 /// </summary>
 public class BaseMUserLvParams : BaseModel {

	/** LV	 */
	public int lv;

	/** 消費ステータスポイント	 */
	public int cost;

	/** HP量	 */
	public int hp;

	/** 物理攻撃	 */
	public int atk;

	/** 物理防御	 */
	public int def;

	/** 魔法攻撃	 */
	public int spell_atk;

	/** 魔法防御	 */
	public int spell_def;

	/** 回避力	 */
	public int avoid;

	/** 会心力	 */
	public int critical;

	/** 未使用	 */
	public int stagger_atk;

	/** 未使用	 */
	public int stagger_def;

	/** 未使用	 */
	public int down_atk;

	/** 未使用	 */
	public int down_def;
}
