 /// <summary>
 /// Event coin shop entry with an exchange limit and coin price.
 /// </summary>
 public class BaseProtMEventQuestCoinShop : BaseModel {

	/** イベントID	 */
	public int event_id;

	/** 報酬ID	 */
	public int reward_id;

	/** 交換可能回数	 */
	public int exchange_limit;

	/** 交換に必要なコイン数	 */
	public int points;
}
