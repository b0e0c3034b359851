 /// <summary>
 /// Plain data row mapping an integer id to a prefab name string.
 /// </summary>
 public class BaseMTutorialUIPopup : BaseModel {

	/** 番号	 */
	public int id;

	/** 表示プレハブ	 */
	public string prefab;
}
