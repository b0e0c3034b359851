using System;

//====================================================================================================
/*!
	@file	MEquipPowerupMax.cs
	@brief	マスタデータ_装備強化上限
	@note
					m_equip_powerup_max
*/
//====================================================================================================
[System.Serializable]
public class MEquipPowerupMax : BaseMEquipPowerupMax
{
}
