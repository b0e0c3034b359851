 /// <summary>
 /// Point-up period; here the smaller no takes priority, the reverse of the open-term table.
 /// </summary>
 public class BaseMQuestPointupTerm : BaseModel {

	/** エリアID	 */
	public int area_id;

	/** 曜日	 */
	public int day_of_week;

	/** システム期間条件(term_group_idと組み合わせて利用	 */
	public int term_id;

	/** 優先度(小 > 大)	 */
	public int no;

	/** 開始	 */
	public string from_at;

	/** 終了	 */
	public string to_at;

	/** ユーザーグループ条件: 10 新規 20 脱初心	 */
	public int user_group_id;

	/** 商品マスタ種別	 */
	public int commodity_type;

	/** ポイントアップ	 */
	public int correction;
}
