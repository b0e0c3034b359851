/// <summary>
/// Data-only BaseModel subclass pairing a pattern int with a position string.
/// </summary>
public class BaseMQuestMapBattleWaveEnemyFormation : BaseModel
{
    public int pattern;
    public string position;
}
