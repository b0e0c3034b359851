/// <summary>
/// Data-only BaseModel subclass of three ints: equip_id, skill_id and lv.
/// </summary>
public class BaseMEquipSkillPassiveFixed : BaseModel
{
    public int equip_id;
    public int skill_id;
    public int lv;
}
