/// <summary>
/// Data-only BaseModel subclass pairing a rare int with a coefficient int.
/// </summary>
public class BaseMEquipWeaponSub : BaseModel
{
    public int rare;
    public int coefficient;
}
