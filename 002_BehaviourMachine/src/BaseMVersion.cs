 /// <summary>
 /// Plain data row whose only content is a single integer id.
 /// </summary>
 public class BaseMVersion : BaseModel {

	/** ID	 */
	public int id;
}
