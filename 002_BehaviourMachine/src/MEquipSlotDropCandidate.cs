using System;

//====================================================================================================
/*!
	@file	MEquipSlotDropCandidate.cs
	@brief	マスタデータ_装備ドロップ候補
	@note
					m_equip_slot_drop_candidate
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotDropCandidate : BaseMEquipSlotDropCandidate
{
}
