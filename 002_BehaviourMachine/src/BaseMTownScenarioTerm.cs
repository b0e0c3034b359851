 /// <summary>
 /// Period during which a town scenario may boot, with two parameters.
 /// </summary>
 public class BaseMTownScenarioTerm : BaseModel {

	/** ID	 */
	public int id;

	/** シナリオID	 */
	public int scenario_id;

	/** ブートID	 */
	public int boot_id;

	/** パラメータ1	 */
	public int param_1;

	/** パラメータ2	 */
	public int param_2;

	/** 開始	 */
	public string from_at;

	/** 終了	 */
	public string to_at;
}
