/// <summary>
/// Data-only BaseModel subclass with no methods. Most fields are ints, while name, gacha_icon,
/// item_name, about_1 to about_3, from_at and to_at are strings. btn_num_variable_flag is typed
/// int, not bool, and the three about texts are separate fields, not an array.
/// </summary>
public class BaseMGachaTerm : BaseModel
{
    public int gacha_id;
    public int logic_id;
    public string name;
    public int consecutive;
    public int selected_group_id;
    public int commodity_type;
    public int level_up;
    public int commodity_num;
    public int ticket_id;
    public int ticket_num;
    public int btn_num_variable_flag;
    public string gacha_icon;
    public string item_name;
    public int accounting;
    public string about_1;
    public string about_2;
    public string about_3;
    public int image_pattern;
    public int bonus_commodity_type;
    public int bonus_commodity_id;
    public int bonus_commodity_num;
    public int point_pattern;
    public int user_max;
    public string from_at;
    public string to_at;
}
