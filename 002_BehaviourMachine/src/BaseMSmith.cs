 /// <summary>
 /// Plain data row of two integers, recover_time and lv_correction, without behaviour.
 /// </summary>
 public class BaseMSmith : BaseModel {

	/** 回復時間	 */
	public int recover_time;

	/** 補正倍率	 */
	public int lv_correction;
}
