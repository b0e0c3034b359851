/// <summary>
/// none is 0; the statuses run 1 to 10 with no gaps.
/// </summary>
public enum BadStatusType {
 none = 0,
 burn = 1, // 炎上
 freezing = 2, // 氷結
 electrification = 3, // 感電
 poison = 4, // 毒
 paralysis = 5, // 麻痺
 slow = 6, // 鈍足
 confusion = 7, // 混乱
 stun = 8, // スタン
 sleeping = 9, // 眠る
 decoyed = 10, // 釘付け
}
