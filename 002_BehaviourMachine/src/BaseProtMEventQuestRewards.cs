 /// <summary>
 /// Event reward item; ids start at 1.
 /// </summary>
 public class BaseProtMEventQuestRewards : BaseModel {

	/** 報酬ID 1~	 */
	public int id;

	/** 商品種別	 */
	public int commodity_type;

	/** 商品ID	 */
	public int commodity_id;

	/** 商品数	 */
	public int commodity_num;

	/** 商品別パラメータ	 */
	public int commodity_param;
}
