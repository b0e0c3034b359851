 /// <summary>
 /// Title row; released_at is a string.
 /// </summary>
 public class BaseMTitle : BaseModel {

	/** id	 */
	public int id;

	/** 称号名	 */
	public string name;

	/** 概要文	 */
	public string about;

	/** 種別	 */
	public int type;

	/** 地域	 */
	public int area;

	/** 地域カテゴリ	 */
	public int area_category;

	/** リリース年月	 */
	public string released_at;
}
