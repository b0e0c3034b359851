/// <summary>
/// Data-only BaseModel subclass of seven ints. city_join_check is typed int, not bool.
/// </summary>
public class BaseMPhoton : BaseModel
{
    public int city_join_check;
    public int city_join_limit;
    public int map_join_limit;
    public int battle_join_limit;
    public int battle_timeout_master;
    public int lockcity_join_limit;
    public int lockcity_pass_len;
}
