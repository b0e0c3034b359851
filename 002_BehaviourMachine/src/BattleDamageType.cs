/// <summary>
/// Each *_easy value is its element plus 5, e.g. fire 5 and fire_easy 10.
/// </summary>
public enum BattleDamageType {
 none = 0,
 slashed = 1,
 beated = 2,
 magic = 3,
 bad_status = 4, // 状態異常
 fire = 5,
 ice = 6,
 volt = 7,
 light = 8,
 dark = 9,
 fire_easy = 10, // 赤雑魚短絡
 ice_easy = 11, // 青雑魚短絡
 volt_easy = 12, // 黄雑魚短絡
 light_easy = 13, // 白雑魚短絡
 dark_easy = 14, // 黒雑魚短絡
}
