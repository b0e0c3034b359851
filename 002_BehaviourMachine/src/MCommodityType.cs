using System;

//====================================================================================================
/*!
	@file	MCommodityType.cs
	@brief	マスタデータ_商品種別クラス
	@note
					m_commodity_type
*/
//====================================================================================================
[System.Serializable]
public class MCommodityType : BaseMCommodityType
{
	//=================================================================
	#region 定数
	//=================================================================
	/** 経験値	 */
	public const int EXP = 1;
	/** ゴールド	 */
	public const int GOLD = 2;
	/** 無料ダイヤ	 */
	public const int DIA_FREE = 3;
	/** 課金ダイヤ	 */
	public const int DIA_CHARGE = 4;
	/** ガチャ交換用ポイント	 */
	public const int GACHA_POINT = 5;
	/** イベント交換用ポイント	 */
	public const int EVENT_POINT = 6;
	/** チケット	 */
	public const int TICKET = 16;
	#endregion
}
