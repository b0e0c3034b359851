/// <summary>
/// Weapon values are EquipType's minus 10, e.g. SWORD 11 and sword 1; common differs (9 here, 0
/// there).
/// </summary>
public enum EquipWeaponType
{
	error = -1,		// エラー
	none = 0,		// なし
	sword = 1,		// 剣
	lance = 2,		// 斧
	knuckle = 3,		// 拳
	hammer = 4,		// 書物
	wand = 5,		// 杖
	common = 9,		// 共通
}
