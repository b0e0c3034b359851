 /// <summary>
 /// Skill point range for one weapon skill level.
 /// </summary>
 public class BaseMWeaponSkillLv : BaseModel {

	/** LV	 */
	public int lv;

	/** 最小スキルポイント	 */
	public int min_point;

	/** 最大スキルポイント	 */
	public int max_point;
}
