/// <summary>
/// Data-only BaseModel subclass pairing a pattern int with a pack_pattern int.
/// </summary>
public class BaseMQuestMapBattleWave : BaseModel
{
    public int pattern;
    public int pack_pattern;
}
