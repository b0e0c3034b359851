using System;

//====================================================================================================
/*!
	@file	MCampaignSerials.cs
	@brief	マスタデータ_連続ログインキャンペーンマスタクラス
	@note
					m_campaign_serials
*/
//====================================================================================================
[System.Serializable]
public class MCampaignSerials : BaseMCampaignSerials
{
}
