 /// <summary>
 /// Special skill grant per set; effect_val means a skill id or a growth correction depending on
 /// the skill kind.
 /// </summary>
 public class BaseMSkillSpecial : BaseModel {

	/** セットID	 */
	public int set_id;

	/** イベントID イベント専用スキル付与設定	 */
	public int event_id;

	/** スキルid	 */
	public int	skill_id;

	/** 効果値(装備スキルの場合はスキルのID、クリエイトスキルの場合は成長値補正)	 */
	public int effect_val;
}
