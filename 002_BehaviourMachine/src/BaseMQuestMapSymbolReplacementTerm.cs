 /// <summary>
 /// Event-period override for map symbols; from_at and to_at are kept as strings, not parsed here.
 /// </summary>
 public class BaseMQuestMapSymbolReplacementTerm : BaseModel {

	/** イベントID	 */
	public int event_id;

	/** ID	 */
	public int id;

	/** システム期間条件(term_group_idと組み合わせて利用	 */
	public int term_id;

	/** 開始	 */
	public string from_at;

	/** 終了	 */
	public string to_at;

	/** シンボルセットID	 */
	public int symbol_set_id;

	/** 代替ドロップ情報ID	 */
	public int alt_drop_box_info_id;

	/** シンボル出現率	 */
	public int miss_rate;

	/** エリアID	 */
	public int area_id;

	/** シンボルが表示される時間	 */
	public int symbol_interval;

	/** マップでの表示情報の表示切り替え	 */
	public int info_disp_flag;

	/** エリアの探索方法(0:通常な方法で進行、1:ランダムで進行、2:画像で選択)	 */
	public int area_select_type;

	/** エリア探索・画像選択式で使用するバナー画像	 */
	public string area_select_img;

	/** エリア選択時のメッセージ	 */
	public string area_select_msg;

	/** 町でのバッジ表示	 */
	public int badge_at_town;
}
