 /// <summary>
 /// Tip entry within a group; weight is its appearance weight among the group.
 /// </summary>
 public class BaseMTipsGroup : BaseModel {

	/** tipsグループID	 */
	public int group_id;

	/** 順番	 */
	public int no;

	/** TIPS名前	 */
	public string name;

	/** TIPS用テンプレートID	 */
	public int template_id;

	/** パターン出現率	 */
	public int weight;

	/** タイトル	 */
	public string title;

	/** 本文	 */
	public string	description;
}
