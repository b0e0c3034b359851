/// <summary>
/// Data-only BaseModel subclass of six int fields and no behaviour.
/// </summary>
public class BaseMEquipOverwrite : BaseModel
{
    public int quest_id;
    public int equip_pos;
    public int equip_id;
    public int equip_lv;
    public int active_skill_id;
    public int skill_lv;
}
