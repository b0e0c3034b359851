 /// <summary>
 /// Quest clear condition with a type and two parameters.
 /// </summary>
 public class BaseProtMQuestClearCriteria : BaseModel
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
