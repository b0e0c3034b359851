 /// <summary>
 /// Ranking reward item keyed by id.
 /// </summary>
 public class BaseMRankingRewards : BaseModel {

	/** ID	 */
	public int id;

	/** 商品マスタ種別	 */
	public int commodity_type;

	/** 商品ID	 */
	public int commodity_id;

	/** 商品個数	 */
	public int commodity_num;

	/** パラメータ	 */
	public int commodity_param;
}
