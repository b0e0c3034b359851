using System;

//====================================================================================================
/*!
	@file	MEquipSlotDrop.cs
	@brief	マスタデータ_装備ドロップクラス
	@note
					m_equip_slot_drop
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotDrop : BaseMEquipSlotDrop
{
}
