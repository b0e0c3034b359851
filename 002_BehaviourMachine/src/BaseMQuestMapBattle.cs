/// <summary>
/// Data-only BaseModel subclass of ten int fields, ending with the params param_1 and param_2.
/// </summary>
public class BaseMQuestMapBattle : BaseModel
{
    public int id;
    public int rule_id;
    public int time_limit;
    public int rank;
    public int coefficient;
    public int exp;
    public int gold;
    public int stage_pattern;
    public int param_1;
    public int param_2;
}
