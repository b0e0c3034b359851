/// <summary>
/// Data-only BaseModel subclass of four ints: term_id, type, multi_exp and rate.
/// </summary>
public class BaseMEquipPowerupRand : BaseModel
{
    public int term_id;
    public int type;
    public int multi_exp;
    public int rate;
}
