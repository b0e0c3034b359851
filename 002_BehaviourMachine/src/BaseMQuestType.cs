 /// <summary>
 /// Plain data row holding only an integer id and a name string.
 /// </summary>
 public class BaseMQuestType : BaseModel {

	/** ID	 */
	public int id;

	/** クエストタイプ名	 */
	public string name;
}
