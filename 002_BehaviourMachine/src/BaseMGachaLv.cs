/// <summary>
/// Data-only BaseModel subclass of four ints: gacha_id, lv, min_times and max_times.
/// </summary>
public class BaseMGachaLv : BaseModel
{
    public int gacha_id;
    public int lv;
    public int min_times;
    public int max_times;
}
