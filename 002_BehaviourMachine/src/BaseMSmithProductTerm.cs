 /// <summary>
 /// Smith product row; display window and sale window are separate date pairs.
 /// </summary>
 public class BaseMSmithProductTerm : BaseModel {

	/** 強化パターンID	 */
	public int id;

	/** ID	 */
	public int lv;

	/** 商品名	 */
	public string	name;

	/** 商品説明	 */
	public string about;

	/** 商品ID	 */
	public int commodity_id;

	/** 商品個数	 */
	public int commodity_num;

	/** 支払い商品	 */
	public int pay_commodity_type;

	/** 支払い個数	 */
	public int pay_commodity_num;

	/** 表示開始日時	 */
	public string from_at;

	/** 表示終了日時	 */
	public string to_at;

	/** 販売開始日時	 */
	public string hidden_from_at;

	/** 販売終了日時	 */
	public string hidden_to_at;
}
