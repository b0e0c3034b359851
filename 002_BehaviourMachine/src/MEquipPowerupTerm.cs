using System;

//====================================================================================================
/*!
	@file	MEquipPowerupTerm.cs
	@brief	マスタデータ_装備強化発生イベント期間
	@note
					m_equip_powerup_term
*/
//====================================================================================================
[System.Serializable]
public class MEquipPowerupTerm : BaseMEquipPowerupTerm
{
}
