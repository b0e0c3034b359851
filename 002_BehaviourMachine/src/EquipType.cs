/// <summary>
/// 装備種類
/// 変更時はEquipTypeControllerも必ず更新すること
/// </summary>
public enum EquipType
{
	/// <summary>
	/// The tens digit is the group: 1x weapons, 2x head, 3x body; 0 is common.
	/// </summary>
	COMMON	= 0, // 共通スキル

	//武器
	SWORD	= 11, // 剣
	LANCE	= 12, // 槍
	KNUCKLE = 13, // 拳
	HAMMER	= 14, // 大剣
	WAND	= 15, // 杖

	//防具
	HELMET	= 21, // カチューシャ
	CAP	= 22, // 帽子

	ARMOR = 31, // 鎧
	CLOTHES = 32, // 服
}
