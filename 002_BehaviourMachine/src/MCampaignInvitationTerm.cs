using System;

//====================================================================================================
/*!
	@file	MCampaignInvitationTerm.cs
	@brief	マスタデータ_紹介期間マスタクラス
	@note
					m_campaign_invitation_term
*/
//====================================================================================================
[System.Serializable]
public class MCampaignInvitationTerm : BaseMCampaignInvitationTerm
{
}
