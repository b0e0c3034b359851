/// <summary>
/// The numbers differ from EquipPosition: head is 2 here but 3 there.
/// </summary>
public enum EquipPositionType {
 error = -1,		// エラー
 none = 0,			// なし
 weapon = 1,		// 武器
 head = 2,			// 頭アクセ
 body = 3,			// 体アクセ
}
