using System;

//====================================================================================================
/*!
	@file	MEquipSlotGachaRand.cs
	@brief	マスタデータ_装備ガチャ抽選管理クラス
	@note
					m_equip_slot_gacha_rand
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotGachaRand : BaseMEquipSlotGachaRand
{
}
