/// <summary>
/// Data-only BaseModel subclass of six int fields and no behaviour.
/// </summary>
public class BaseMGachaSubstitute : BaseModel
{
    public int gacha_id;
    public int equip_rarity;
    public int rate;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
}
