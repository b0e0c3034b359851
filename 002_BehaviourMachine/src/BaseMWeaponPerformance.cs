 /// <summary>
 /// Weapon performance correction per type, rank and raised parameter.
 /// </summary>
 public class BaseMWeaponPerformance : BaseModel {

	/** 武器ID	 */
	public int type;

	/** ランクフラグ	 */
	public int lv;

	/** 上昇パラメータ種別	 */
	public int up_param_type;

	/** ウエポンパフォーマンス補正値	 */
	public int correction;
}
