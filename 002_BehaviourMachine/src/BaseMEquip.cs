/// <summary>
/// Data-only BaseModel subclass with no methods. name and about are its only strings, and every
/// other field is an int. The ints group by prefix into max_lv_ stat values, paired attr_ atk and
/// def values for fire, ice, thunder, holy and dark, evolution fields, and three temp_value_ slots.
/// The class sets no defaults, so unset fields keep the language's 0 or null.
/// </summary>
public class BaseMEquip : BaseModel
{
    public int id;
    public string name;
    public string about;
    public int type;
    public int rare;
    public int cost;
    public int material_flag;
    public int lv_pattern;
    public int max_lv;
    public int durability;
    public int hit_effect_id;
    public int slot_gacha_candidate_pattern;
    public int slot_drop_candidate_pattern;
    public int powerup_growth_pattern;
    public int max_lv_growth_total;
    public int max_lv_hp;
    public int max_lv_atk;
    public int max_lv_def;
    public int max_lv_spell_atk;
    public int max_lv_spell_def;
    public int max_lv_avoid;
    public int max_lv_critical;
    public int max_lv_stagger_atk;
    public int max_lv_stagger_def;
    public int max_lv_down_atk;
    public int max_lv_down_def;
    public int powerup_count;
    public int attribute_id;
    public int attr_fire_atk;
    public int attr_fire_def;
    public int attr_ice_atk;
    public int attr_ice_def;
    public int attr_thunder_atk;
    public int attr_thunder_def;
    public int attr_holy_atk;
    public int attr_holy_def;
    public int attr_dark_atk;
    public int attr_dark_def;
    public int evolution_id;
    public int evolution_max_rare;
    public int enemy_breed;
    public int lucks;
    public int shape_id;
    public int temp_value_a;
    public int temp_value_b;
    public int temp_value_c;
}
