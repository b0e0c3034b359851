using System;

//====================================================================================================
/*!
	@file	MEquipPowerupRand.cs
	@brief	マスタデータ_装備強化成功率管理
	@note
					m_equip_powerup_rand
*/
//====================================================================================================
[System.Serializable]
public class MEquipPowerupRand : BaseMEquipPowerupRand
{
}
