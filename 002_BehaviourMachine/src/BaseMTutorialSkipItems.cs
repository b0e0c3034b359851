 /// <summary>
 /// Plain data row of four commodity integers: type, id, num and param.
 /// </summary>
 public class BaseMTutorialSkipItems : BaseModel {

	/** 商品マスタ種別	 */
	public int commodity_type;

	/** 商品ID	 */
	public int commodity_id;

	/** 商品個数	 */
	public int commodity_num;

	/** 交換レート	 */
	public int commodity_param;
}
