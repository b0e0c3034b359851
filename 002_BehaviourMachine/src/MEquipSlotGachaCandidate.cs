using System;

//====================================================================================================
/*!
	@file	MEquipSlotGachaCandidate.cs
	@brief	マスタデータ_装備ガチャ候補管理クラス
	@note
					m_equip_slot_gacha_candidate
*/
//====================================================================================================
[System.Serializable]
public class MEquipSlotGachaCandidate : BaseMEquipSlotGachaCandidate
{
}
