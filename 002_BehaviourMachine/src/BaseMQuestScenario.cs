/// <summary>
/// Scenario scene started by a quest, with boot and two parameters passed to it.
/// </summary>
public class BaseMQuestScenario : BaseModel
{
	/** ID	 */
	public int id;

	/** 紐付くクエストID	 */
	public int quest_id;

	/** ブートID	 */
	public int boot;

	/** パラメータ1	 */
	public int param_1;

	/** パラメータ2	 */
	public int param_2;

	/** scene名	 */
	public string	scene;

	/** シーン画面(立絵/背景)に表示するタイトル	 */
    public string scene_title;
}
