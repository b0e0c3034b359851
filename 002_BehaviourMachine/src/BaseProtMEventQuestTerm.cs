 /// <summary>
 /// Event period with its point shop window and optional event stamina settings.
 /// </summary>
 public class BaseProtMEventQuestTerm : BaseModel
{

	/** ID	 */
	public int id;

	/** イベントカテゴリ  イベントカテゴリ 1:キャンペーン 2:ミッション	 */
	public int category;

	/** イベント名称	 */
	public string name;

	/** イベント詳細	 */
	public string	description;

	/** 開始	 */
	public string from_at;

	/** 終了	 */
	public string to_at;

	/** クローズ	 */
	public string	close_at;

	/** イベント報酬ID	 */
	public int event_medal_id;

	/** ポイント報酬入手フラグ ポイント報酬入手フラグ	 */
	public int point_shop_flag;

	/** ポイント報酬データID	 */
	public int point_shop_id;

	/** ポイント報酬入手期間(開始) コインポイント交換期間_開始	 */
	public string	point_shop_from;

	/** ポイント報酬入手期間(終了) コインポイント交換期間_終了	 */
	public string	point_shop_to;

	/** ポイント報酬名称 コインポイント交換リスト表記名	 */
	public string point_shop_name;

	/** スタミナ変更情報の有無	 */
	public int stamina_flag;

	/** イベント専用スタミナの使用最大数	 */
	public int max_stamina;

	/** スタミナの自動回復レート	 */
	public int stamina_recover_rate;
}
