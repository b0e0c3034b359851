 /// <summary>
 /// Experience range that defines one user level.
 /// </summary>
 public class BaseMUserLv : BaseModel {

	/** LV	 */
	public int lv;

	/** LVの最小経験値	 */
	public int min_exp;

	/** LVの最大経験値	 */
	public int max_exp;
}
