 /// <summary>
 /// Achievement with separate store ids per platform and a reward paid on reaching criteria.
 /// </summary>
 public class BaseMUserAchievement : BaseModel {

	/** ID	 */
	public int id;

	/** 実績種別	 */
	public int type_id;

	/** 実績説明	 */
	public string description;

	/** iOS側ID	 */
	public string ios_id;

	/** android側ID	 */
	public string android_id;

	/** 目標	 */
	public int criteria;

	/** 商品マスタ種別	 */
	public int commodity_type;

	/** 報酬商品	 */
	public int commodity_id;

	/** 報酬商品数	 */
	public int commodity_num;
}
