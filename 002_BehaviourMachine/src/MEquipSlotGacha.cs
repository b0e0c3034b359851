using System;

//====================================================================================================
/*!
	@file	MEquipSlotGacha.cs
	@brief	マスタデータ_装備ガチャ管理クラス
	@note
					m_equip_slot_gacha
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotGacha : BaseMEquipSlotGacha
{
}
