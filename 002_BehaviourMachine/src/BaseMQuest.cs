/// <summary>
/// Data-only BaseModel subclass with no methods. Every field is an int except bgm, name, about and
/// epilogue. The prev_ and next_ area and quest ids and the start_map_id and clear_map_id pair are
/// plain ints, so this class enforces no link between them.
/// </summary>
public class BaseMQuest : BaseModel
{
    public int area_id;
    public int quest_id;
    public int type;
    public int type_param;
    public int priority;
    public string bgm;
    public int tutorial_popup_id;
    public string name;
    public string about;
    public string epilogue;
    public int map_order_pattern;
    public int rank;
    public int battlep_coefficient;
    public int stamina;
    public int start_map_id;
    public int clear_map_id;
    public int time_limit;
    public int valuation;
    public int scenario_id;
    public int target_symbol_id;
    public int prev_area_id;
    public int prev_quest_id;
    public int next_area_id;
    public int next_quest_id;
    public int open_term_id;
    public int entrance_criteria_id;
    public int clear_criteria_id;
    public int speed_clear_id;
    public int carry_item_id;
    public int carry_item_num;
}
