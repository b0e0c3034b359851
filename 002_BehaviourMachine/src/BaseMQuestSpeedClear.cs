 /// <summary>
 /// Speed-clear reward tier; buff is time added to the target.
 /// </summary>
 public class BaseMQuestSpeedClear : BaseModel {

	/** Id	 */
	public int id;

	/** 順位	 */
	public int rank;

	/** 達成目標時間	 */
	public int time;

	/** 商品マスタ種別	 */
	public int commodity_type;

	/** 報酬商品	 */
	public int commodity_id;

	/** 加算時間	 */
	public int buff;
}
