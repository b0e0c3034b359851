 /// <summary>
 /// Quest opening period; when several rows apply, the larger no takes priority.
 /// </summary>
 public class BaseMQuestOpenTerm : BaseModel {

	/** クエスト開放ID	 */
	public int open_id;

	/** 優先度 大きい方が優先	 */
	public int no;

	/** 開放期間:開始	 */
	public string from_at;

	/** 開放期間:終了	 */
	public string to_at;
}
