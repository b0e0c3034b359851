/// <summary>
/// Data-only BaseModel subclass of four ints: group_id, event_id, enemy_id and rate.
/// </summary>
public class BaseMQuestMapBattleWaveEnemyGroupRand : BaseModel
{
    public int group_id;
    public int event_id;
    public int enemy_id;
    public int rate;
}
