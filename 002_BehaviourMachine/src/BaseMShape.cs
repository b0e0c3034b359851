 /// <summary>
 /// Shape name and description looked up by id.
 /// </summary>
 public class BaseMShape : BaseModel {

	/** ID	 */
	public int id;

	/** 形状名	 */
	public string name;

	/** 説明文	 */
	public string about;
}
