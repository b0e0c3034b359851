/// <summary>
/// Data-only BaseModel subclass in which background and bgm are strings and the rest are ints. Its
/// wave settings are numbered fields, wave_sequence_pattern_1, wave_sequence_pattern_2 and
/// wave_enemy_level_1, not arrays.
/// </summary>
public class BaseMQuestMapBattleStage : BaseModel
{
    public int pattern;
    public int no;
    public string background;
    public string bgm;
    public int screens;
    public int rank;
    public int coefficient;
    public int drop_box_pattern;
    public int wave_sequence_pattern_1;
    public int wave_enemy_level_1;
    public int wave_sequence_pattern_2;
    public int enemy_group_tactics;
    public int enemy_group_feature;
    public int enemy_type;
    public int combo_drop_pattern;
    public int max_active_enemys;
}
