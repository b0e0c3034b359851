using System;

//====================================================================================================
/*!
	@file	MAbnomalDetail.cs
	@brief	マスタデータ_状態異常詳細データクラス
	@note
					m_abnomal_detail
*/
//====================================================================================================
[System.Serializable]
public class MAbnomalDetail : BaseMAbnomalDetail
{
}
