/// <summary>
/// Data-only BaseModel subclass of four ints. It shares enemy_group_id and enemy_params_pattern
/// with BaseMBattleEnemyDispositionView.
/// </summary>
public class BaseMQuestMapBattleWaveEnemyPack : BaseModel
{
    public int pattern;
    public int formation_pattern;
    public int enemy_group_id;
    public int enemy_params_pattern;
}
