/// <summary>
/// Data-only BaseModel subclass of three ints: id, abnormal_type and resist_probability.
/// </summary>
public class BaseMQuestMapBattleWaveEnemyResist : BaseModel
{
    public int id;
    public int abnormal_type;
    public int resist_probability;
}
