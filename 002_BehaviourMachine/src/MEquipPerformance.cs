using System;

//====================================================================================================
/*!
	@file	MEquipPerformance.cs
	@brief	マスタデータ_装備パフォーマンスクラス
	@note
					m_equip_performance
*/
//====================================================================================================
[System.Serializable]
public class MEquipPerformance : BaseMEquipPerformance
{
}
