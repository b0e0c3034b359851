/// <summary>
/// Gacha error codes of the server (SystemStrings.ApiErrorMessageList).
/// </summary>
public enum ErrorType
{
	GACHA_COST_NOT_ENOUGH = 4150104,	// 所持数が不足しています。
	GACHA_USER_MAX = 4150105,			// 実行可能回数を超えています。
}
