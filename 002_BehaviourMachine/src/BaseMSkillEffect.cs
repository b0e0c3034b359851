 /// <summary>
 /// Skill effect per level; damage and rate values are stored as plain ints.
 /// </summary>
 public class BaseMSkillEffect : BaseModel {

	/** ID	 */
	public int id;

	/** 効果LV	 */
	public int lv;

	/** クールタイム	 */
	public int cool_time;

	/** ダメージ計算タイプ	 */
	public int damage_type;

	/** ダメージ計算要素タイプ	 */
	public int damage_depend_type;

	/** 効果対象タイプ	 */
	public int target_type;

	/** ダメージ計算係数	 */
	public int coefficient;

	/** ダメージ分散値	 */
	public int damage_factor;

	/** 発生確率	 */
	public int rate;

	/** 弾数	 */
	public int missiles;

	/** 弾ごとのダメージ計算係数	 */
	public int missile_damage;

	/** 適用される状態異常ID	 */
	public int abnormal_id;

	/** 状態異常適用確率	 */
	public int abnomal_rate;

	/** 蓄積隙加算値のランダムの乗算有無	 */
	public int float_type;

	/** 蓄積隙加算値の固定有無	 */
	public int fixed_type;

	/** 蓄積隙加算値の加算値	 */
	public int fixed_rising;

	/** 効果発動タイプ	 */
	public int active_gauge_coefficient_1;

	/** 効果発動タイプ2	 */
	public int active_gauge_coefficient_2;

	/** 効果発動タイプ3	 */
	public int active_gauge_coefficient_3;

	/** 効果発動条件対象タイプ	 */
	public int special_target_type;

	/** 効果発動条件対象グループタイプ	 */
	public int special_target_group_type;

	/** 効果発動条件参照ステータス	 */
	public int special_condition_param;

	/** 効果発動条件参照ステータス倍率	 */
	public int special_condition_scale;

	/** 未使用	 */
	public int special_condition_targets;

	/** 効果発動時に効果が継続するインターバル	 */
	public int effect_interval;

	/** 未使用	 */
	public int effect_time;
}
