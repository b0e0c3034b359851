 /// <summary>
 /// Same columns as the scenery table above, kept as a separate class.
 /// </summary>
 public class BaseMTown_scenery : BaseModel {

	/** 背景ID	 */
	public int id;

	/** 名前	 */
	public string name;

	/** 優先度	 */
	public int priority;

	/** 開始	 */
	public string from_at;

	/** 終了	 */
	public string to_at;
}
