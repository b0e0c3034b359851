 /// <summary>
 /// Town scenario with a display title and priority.
 /// </summary>
 public class BaseMTownScenario : BaseModel {

	/** ID	 */
	public int id;

	/** シナリオ名	 */
	public string	scene;

	/** 画面に表示するタイトル	 */
	public string scene_title;

	/** 優先度	 */
	public int priority;
}
