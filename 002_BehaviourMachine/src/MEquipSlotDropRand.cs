using System;

//====================================================================================================
/*!
	@file	MEquipSlotDropRand.cs
	@brief	マスタデータ_装備ドロップ抽選管理クラス
	@note
					m_equip_slot_drop_rand
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotDropRand : BaseMEquipSlotDropRand
{
}
