/// <summary>
/// Data-only BaseModel subclass pairing an equip_id int with a rate int.
/// </summary>
public class BaseMAdminTutorialGachaRand : BaseModel
{
    public int equip_id;
    public int rate;
}
