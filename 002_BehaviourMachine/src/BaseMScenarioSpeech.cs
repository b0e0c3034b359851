 /// <summary>
 /// One spoken line of a scenario.
 /// </summary>
 public class BaseMScenarioSpeech : BaseModel {

	/** ID	 */
	public int id;

	/** 発言者名	 */
	public string speaker;

	/** 台詞	 */
	public string	speech;
}
