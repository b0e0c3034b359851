/// <summary>
/// Data-only BaseModel subclass of three ints: pattern, drop_pattern and rate.
/// </summary>
public class BaseMEquipSlotGachaRand : BaseModel
{
    public int pattern;
    public int drop_pattern;
    public int rate;
}
