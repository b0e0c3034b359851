 /// <summary>
 /// Icon chosen for a shape when the level lies between min_lv and max_lv.
 /// </summary>
 public class BaseMSkillIcon : BaseModel {

	/** 形状ID, 武器種ID	 */
	public int shape_id;

	/** 最低LV	 */
	public int min_lv;

	/** 最大LV	 */
	public int max_lv;

	/** アイコンID	 */
	public string	icon_id;
}
