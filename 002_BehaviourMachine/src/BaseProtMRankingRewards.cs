 /// <summary>
 /// Ranking reward item keyed by reward id.
 /// </summary>
 public class BaseProtMRankingRewards : BaseModel
{

	/** ランキング報酬ID	 */
	public int id;

	/** 商品マスタ種別	 */
	public int commodity_type;

	/** 商品ID	 */
	public int commodity_id;

	/** 商品数	 */
	public int commodity_num;

	/** 商品別パラメータ	 */
	public int commodity_param;
}
