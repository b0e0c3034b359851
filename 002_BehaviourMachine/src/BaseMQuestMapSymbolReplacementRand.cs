 /// <summary>
 /// Weighted candidate within a lottery set; rate is its draw weight.
 /// </summary>
 public class BaseMQuestMapSymbolReplacementRand : BaseModel {

	/** 抽選セットID	 */
	public int set_id;

	/** シンボルID	 */
	public int symbol_id;

	/** バトルパターンID	 */
	public int battle_pattern;

	/** 出現率	 */
	public int rate;

	/** スキルセットID	 */
	public int rate_skill_set_id;
}
