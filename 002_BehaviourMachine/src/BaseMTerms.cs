 /// <summary>
 /// Generic term with start, end and close times as strings.
 /// </summary>
 public class BaseMTerms : BaseModel {

	/** ID	 */
	public int id;

	/** 開始date	 */
	public string from_at;

	/** 閉鎖date	 */
	public string to_at;

	/** クローズ時間	 */
	public string close_at;
}
