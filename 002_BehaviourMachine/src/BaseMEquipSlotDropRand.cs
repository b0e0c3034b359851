/// <summary>
/// Data-only BaseModel subclass of three ints, the same fields as BaseMEquipSlotGachaRand.
/// </summary>
public class BaseMEquipSlotDropRand : BaseModel
{
    public int pattern;
    public int drop_pattern;
    public int rate;
}
