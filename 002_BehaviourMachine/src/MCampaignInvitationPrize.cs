using System;

//====================================================================================================
/*!
	@file	MCampaignInvitationPrize.cs
	@brief	マスタデータ_紹介報酬マスタクラス
	@note
					m_campaign_invitation_prize
*/
//====================================================================================================
[System.Serializable]
public class MCampaignInvitationPrize : BaseMCampaignInvitationPrize
{
}
