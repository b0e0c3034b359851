 /// <summary>
 /// Plain data row pairing a symbol number and image with interval and battle pattern.
 /// </summary>
 public class BaseMQuestMapSymbol : BaseModel {

	/** ID	 */
	public int symbol_no;

	/** テクスチャ/テクスチャパス	 */
	public string symbol_image;

	/** シンボル出現時間	 */
	public int symbol_interval;

	/** バトル内容	 */
	public int battle_pattern;
}
