using System;

//====================================================================================================
/*!
	@file	MCampaignSerialPrizeTerm.cs
	@brief	マスタデータ_キャンペーン報酬マスタクラス
	@note
					m_campaign_serial_prize_term
*/
//====================================================================================================
[System.Serializable]
public class MCampaignSerialPrizeTerm : BaseMCampaignSerialPrizeTerm
{
}
