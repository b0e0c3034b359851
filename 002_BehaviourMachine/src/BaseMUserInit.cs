 /// <summary>
 /// Starting values for a new user, including the five equipment slots.
 /// </summary>
 public class BaseMUserInit : BaseModel {

	/** 初期ステータスポイント	 */
	public int status;

	/** 初期経験値	 */
	public int exp;

	/** 初期所持金	 */
	public int gold;

	/** 有料ダイヤ	 */
	public int dia;

	/** 初期解放LV上限値の制御値（使用されていない）	 */
	public int max_lv;

	/** 初期素早さ	 */
	public int speed;

	/** ﾒｲﾝ武器	 */
	public int main_equip;

	/** ｻﾌﾞ武器	 */
	public int sub_equip;

	/** 防具(頭)	 */
	public int head_equip;

	/** 防具(胴)	 */
	public int body_equip;

	/** 飾り	 */
	public int additional_equip;
}
