 /// <summary>
 /// Reward and message given when a weapon type reaches a level.
 /// </summary>
 public class BaseMWeaponSkillReward : BaseModel {

	/** 武器タイプ	 */
	public int type;

	/** 武器レベル	 */
	public int lv;

	/** No	 */
	public int no;

	/** 商品マスタ種別	 */
	public int commodity_type;

	/** 商品ID	 */
	public int commodity_id;

	/** 商品数	 */
	public int commodity_num;

	/** メッセージ	 */
	public string	message;
}
