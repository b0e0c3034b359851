using System;

//====================================================================================================
/*!
	@file	MEquipSlotDropTerm.cs
	@brief	マスタデータ_装備ドロップイベント期間
	@note
					m_equip_slot_drop_term
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotDropTerm : BaseMEquipSlotDropTerm
{
}
