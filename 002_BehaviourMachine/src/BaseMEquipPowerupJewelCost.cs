/// <summary>
/// Data-only BaseModel subclass pairing a count int with a gold int.
/// </summary>
public class BaseMEquipPowerupJewelCost : BaseModel
{
    public int count;
    public int gold;
}
