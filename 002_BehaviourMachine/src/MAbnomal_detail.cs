using System;

//====================================================================================================
/*!
	@file	MAbnomal_detail.cs
	@brief	マスタデータ_状態異常詳細データクラス
	@note
					m_abnomal_detail
*/
//====================================================================================================
[System.Serializable]
public class MAbnomal_detail : BaseMAbnomal_detail
{
}
