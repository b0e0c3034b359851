 /// <summary>
 /// Event ranking reward with from and to held as ints, not date strings.
 /// </summary>
 public class BaseProtMEventQuestRankings : BaseModel
{

	/** イベントID	 */
	public int event_id;

	/** 報酬ID	 */
	public int reward_id;

	/** 報酬の適応開始日時	 */
	public int from;

	/** 報酬の適応終了日時	 */
	public int to;
}
