/// <summary>
/// Data-only BaseModel subclass with no methods. It holds prefab_name, name and about strings, and
/// every other field is an int. The ints cover core stats, fire, ice, thunder, light and dark
/// attack and defence, and skill, summon and resistance ids. Its elements say light where
/// BaseMEquip says holy.
/// </summary>
public class BaseMQuestMapBattleWaveEnemy : BaseModel
{
    public int id;
    public string prefab_name;
    public string name;
    public string about;
    public int type;
    public int enemy_breed;
    public int hp;
    public int atk;
    public int def;
    public int spell_atk;
    public int spell_def;
    public int avoid;
    public int critical;
    public int stagger_atk;
    public int stagger_def;
    public int down_atk;
    public int down_def;
    public int fire_atk;
    public int ice_atk;
    public int thunder_atk;
    public int light_atk;
    public int dark_atk;
    public int fire_def;
    public int ice_def;
    public int thunder_def;
    public int light_def;
    public int dark_def;
    public int skill_id;
    public int summon_id;
    public int summon_lv;
    public int position_type;
    public int abnomal_detail_id;
    public int abnormal_resist_id;
    public int stun_factor;
    public int min_damage;
    public int skill_missile_damage_rate;
}
