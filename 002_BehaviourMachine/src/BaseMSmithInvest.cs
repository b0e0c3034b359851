 /// <summary>
 /// Smith upgrade level, cost in gold and the material pattern it needs.
 /// </summary>
 public class BaseMSmithInvest : BaseModel {

	/** ID	 */
	public int lv;

	/** 強化名称	 */
	public string name;

	/** 説明	 */
	public string about;

	/** ゴールド	 */
	public int gold;

	/** 素材パターン	 */
	public int material_pattern;
}
