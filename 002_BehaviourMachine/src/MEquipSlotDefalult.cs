using System;

//====================================================================================================
/*!
	@file	MEquipSlotDefalult.cs
	@brief	マスタデータ_装備デフォルトデータ(運営側がデフォルトキャラを変えた場合にこのマスタを更新してあげる)
	@note
					m_equip_slot_defalult
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotDefalult : BaseMEquipSlotDefalult
{
}
