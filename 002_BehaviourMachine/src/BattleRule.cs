/// <summary>
/// There is no zero member, so default(BattleRule) matches neither rule.
/// </summary>
public enum BattleRule {
 killAll = 1, // 団体戦倒し尽くしてクリア
 damageContest = 2, // ボスダメージコンテスト
}
