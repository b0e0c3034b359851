 /// <summary>
 /// Tip row; type_param means a status increase or a revive rate depending on use.
 /// </summary>
 public class BaseMTips : BaseModel {

	/** status_up用: 0:each, 1:random, 2:no_effect	 */
	public int type_id;

	/** status_up用: ステータスの上昇値 復活用: 復活率	 */
	public int type_param;

	/** tips　グループID	 */
	public int group_id;
}
