/// <summary>
/// Data-only BaseModel subclass holding four ints and an about string.
/// </summary>
public class BaseMQuestMapBattleClear : BaseModel
{
    public int pattern;
    public int map_id;
    public int symbol_id;
    public int clears;
    public string about;
}
