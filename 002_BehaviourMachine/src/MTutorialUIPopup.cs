/*
 * Popup data class built on its base, adding only an empty constructor.
 */
using UnityEngine;


/// <summary>
/// メモリ削減用にTutorialUIPopupエリアをまるっと移設しました
/// </summary>
public class MTutorialUIPopup : BaseMTutorialUIPopup
{
	public MTutorialUIPopup()
	{
	}
}
