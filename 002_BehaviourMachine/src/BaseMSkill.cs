 /// <summary>
 /// Skill master row; fields marked unused stay for row layout and carry no behaviour here.
 /// </summary>
 public class BaseMSkill : BaseModel {

	/** ID	 */
	public int id;

	/** アクティブ/パッシブフラグ	アクティブ フラグ*/
	public int active_flag;

	/** 名前	 */
	public string name;

	/** 最大スキルレベル	 */
	public int max_lv;

	/** 属性	0: 指定なし */
	public int attribute_type;

	/** 説明文	 */
	public string about;

	/** 簡易説明文	 */
	public string about_simple;

	/** 効果種別ID	 */
	public int effect_type;

	/** 効果発動後に効果が持続する時間(MIL)（一部消去）	 */
	public int effect_time;

	/** アクティブスキルを常時発動できるかどうかFlag（0:常時、1:以外）	 */
	public int is_active_always;

	/** 未使用	 */
	public int effect_main_id;

	/** 未使用	 */
	public int main_condition_type;

	/** 未使用	 */
	public int main_condition_target;

	/** 未使用	 */
	public int main_condition_from;

	/** 未使用	 */
	public int main_condition_to;

	/** 未使用	 */
	public int main_condition_param;

	/** 未使用	 */
	public int main_state_condition;

	/** 未使用	 */
	public int main_state_condition_target;

	/** 未使用	 */
	public int main_state_condition_param;

	/** 未使用	 */
	public int main_after_effect;

	/** スキルセットに紐付くスキル情報のid	 */
	public int effect_sub_id;

	/** スキルの発動のトリガーとなる条件の方法	 */
	public int sub_condition_type;

	/** sub_condition_typeの条件の対象	 */
	public int sub_condition_target;

	/** 条件の範囲指定(受けた攻撃)	 */
	public int sub_condition_from;

	/** 条件の範囲指定(与えた攻撃)	 */
	public int sub_condition_to;

	/** 条件に関する属性に対し基底となる値(物理:0)	 */
	public int sub_condition_param;

	/** スキル複数回発動後で入る状態異常	 */
	public int sub_state_condition;

	/** sub_state_conditionの状態異常に陥った相手対象	 */
	public int sub_state_condition_target;

	/** 状態異常の種類	 */
	public int sub_state_condition_param;

	/** sub_state_conditionの状態異常に陥った相手に対する効果	 */
	public int sub_after_effect;

	/** モーションに適用するプレハブ	 */
	public string	motion_set_prefab;

	/** エフェクト(攻撃リアクション)に設定するエフェクトキー	 */
	public string effect_prefab;

	/** クリスタルスキル名	 */
	public string crystal_name;

	/** クリスタルスキル説明文	 */
	public string crystal_about;

	/** アクセサリ扱いで装備可(0,1)	 */
	public int equip_type_id;

	/** クリスタルスキルを取得出来る最低ゴールド	 */
	public int gold;

	/** 装備の評価値	 */
	public int evaluation;

	/** スキルレア度	 */
	public int rarity;

	/** バトルランキング	 */
	public int battle_ranking;

	/** スキルを開放したときのセリフの組ID	 */
	public int voice_pattern;
}
