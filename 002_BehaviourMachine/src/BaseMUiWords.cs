 /// <summary>
 /// UI word looked up by id.
 /// </summary>
 public class BaseMUiWords : BaseModel {

	/** ID	 */
	public int id;

	/** 単語	 */
	public string words;
}
