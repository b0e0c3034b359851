 /// <summary>
 /// Quest entry condition with a type and two parameters.
 /// </summary>
 public class BaseProtMQuestEntranceCriteria : BaseModel
{

	/** ID	 */
	public int id;

	/** 条件種別	 */
	public int type;

	/** パラメータ1	 */
	public int param_1;

	/** パラメータ2	 */
	public int param_2;
}
