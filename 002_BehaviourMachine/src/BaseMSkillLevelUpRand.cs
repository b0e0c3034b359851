 /// <summary>
 /// Plain data row of four integer settings keyed by lv, with no methods.
 /// </summary>
 public class BaseMSkillLevelUpRand : BaseModel {

	/** レベル	 */
	public int lv;

	/** ランダムを選択する場合の計算方法（0は選択ランダム、1は合成）	 */
	public int combi_type;

	/** lvアップする際の抽選の基本値	 */
	public int base_rate;

	/** 素材にした武器側の基本成長値補正が適用されるかどうかの係数	 */
	public int applicant_rate;
}
