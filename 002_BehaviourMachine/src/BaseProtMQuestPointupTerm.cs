 /// <summary>
 /// Diamond drop correction for a quest during a period.
 /// </summary>
 public class BaseProtMQuestPointupTerm : BaseModel
{

	/** クエストID	 */
	public int quest_id;

	/** ダイヤドロップ数補正	 */
	public int correction;

	/** 開始	 */
	public string from_at;

	/** 終了	 */
	public string to_at;
}
