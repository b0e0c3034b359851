 /// <summary>
 /// One line of a town novel; speech_turn orders the lines of a novel_id.
 /// </summary>
 public class BaseMTownNovel : BaseModel {

	/** ID	 */
	public int novel_id;

	/** セリフ順	 */
	public int speech_turn;

	/** NPC番号	 */
	public int npc_number;

	/** NPCテクスチャ名	 */
	public string npc_texture_name;

	/** 呼称	 */
	public string npc_name;

	/** 配置	 */
	public int position;

	/** 移動演出	 */
	public int move_transition;

	/** 移動にかかる時間	 */
	public float move_transition_time;

	/** 表情	 */
	public int emotion;

	/** 吹き出しの形	 */
	public int fukidashi_form;

	/** エフェクト	 */
	public string effect;

	/** SE	 */
	public string se;

	/** セリフ	 */
	public string	speech;
}
