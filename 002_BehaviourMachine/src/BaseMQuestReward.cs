 /// <summary>
 /// Quest clear reward; first_flag 1 pays only on the first clear, 0 on every clear.
 /// </summary>
 public class BaseMQuestReward : BaseModel {

	/** quest_id	 */
	public int quest_id;

	/** 表示順	 */
	public int no;

	/** 商品マスタ種別	 */
	public int commodity_type;

	/** 商品id	 */
	public int commodity_id;

	/** 商品数	 */
	public int commodity_num;

	/** パラメータ	 */
	public int param;

	/** 初回クリアのみかどうかのFlag（1: 初回, 0: 毎回）	 */
	public int first_flag;
}
