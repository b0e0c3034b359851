/// <summary>
/// Hit results: none at zero, then critical, miss and weakpoint at one to three.
/// </summary>
public enum BattleHitType {
 none = 0,
 critical = 1,
 miss = 2,
 weakpoint = 3,
}
