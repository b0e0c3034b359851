/// <summary>
/// Data-only BaseModel subclass of five int fields and one position string.
/// </summary>
public class BaseMBattleEnemyDispositionView : BaseModel
{
    public int sequence_pattern;
    public int sequence_no;
    public int next_pops;
    public string position;
    public int enemy_group_id;
    public int enemy_params_pattern;
}
