 /// <summary>
 /// One material line of a smith upgrade pattern.
 /// </summary>
 public class BaseMSmithInvestMaterial : BaseModel {

	/** 素材パターン	 */
	public int pattern;

	/** 素材ID	 */
	public int material_id;

	/** 数量	 */
	public int num;
}
