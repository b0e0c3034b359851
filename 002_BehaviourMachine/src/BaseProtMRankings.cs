 /// <summary>
 /// Ranking period; type 1 is combination and 2 is combat power.
 /// </summary>
 public class BaseProtMRankings : BaseModel
{

	/** ランキングのタイプ1:コンビネーション 2:戦闘力	 */
	public int ranking_type;

	/** m_ranking_rewards.idと一致イベントIDも関連	 */
	public int reward_id;

	/** 報酬の適応開始日時	 */
	public int from;

	/** 報酬の適応終了日時	 */
	public int to;
}
