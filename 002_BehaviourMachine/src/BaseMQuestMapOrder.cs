 /// <summary>
 /// Links a map of one pattern to a destination map and the button position that leads there.
 /// </summary>
 public class BaseMQuestMapOrder : BaseModel {

	/** マップ種別	 */
	public int pattern;

	/** 登場マップ	 */
	public int map_id;

	/** 誘導先マップ	 */
	public int dest_map_id;

	/** 誘導先へのボタン配置位置	 */
	public int position;
}
