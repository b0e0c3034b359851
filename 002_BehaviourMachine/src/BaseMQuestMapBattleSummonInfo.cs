/// <summary>
/// Data-only BaseModel subclass of three ints: id, position_id and enemy_id.
/// </summary>
public class BaseMQuestMapBattleSummonInfo : BaseModel
{
    public int id;
    public int position_id;
    public int enemy_id;
}
