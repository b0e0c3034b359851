/// <summary>
/// Data-only BaseModel subclass of four ints: pattern, rare, lv and coefficient.
/// </summary>
public class BaseMEquipPowerupGrowth : BaseModel
{
    public int pattern;
    public int rare;
    public int lv;
    public int coefficient;
}
