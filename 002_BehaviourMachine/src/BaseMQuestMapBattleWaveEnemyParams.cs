/// <summary>
/// Data-only BaseModel subclass of ints only: pattern and a from and to pair, then the same stat
/// and element fields as BaseMQuestMapBattleWaveEnemy, hp through dark_def, in the same order.
/// </summary>
public class BaseMQuestMapBattleWaveEnemyParams : BaseModel
{
    public int pattern;
    public int from;
    public int to;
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
}
