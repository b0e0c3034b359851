/// <summary>
/// Data-only BaseModel subclass of three ints: pattern, battle_id and rate.
/// </summary>
public class BaseMQuestMapBattleRand : BaseModel
{
    public int pattern;
    public int battle_id;
    public int rate;
}
