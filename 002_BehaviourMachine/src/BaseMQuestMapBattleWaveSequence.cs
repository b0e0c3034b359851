 /// <summary>
 /// Plain data row of four integers: pattern, no, wave_pattern and next_pops.
 /// </summary>
 public class BaseMQuestMapBattleWaveSequence : BaseModel {

	/** バトルパターンid	 */
	public int pattern;

	/** 順番	 */
	public int no;

	/** ウェーブパターンid	 */
	public int wave_pattern;

	/** 次シンボルPOPステップ数	 */
	public int next_pops;
}
