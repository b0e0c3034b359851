using System;

//====================================================================================================
/*!
	@file	MEquipPowerupGrowth.cs
	@brief	マスタデータ_装備強化成長管理クラス
	@note
					m_equip_powerup_growth
*/
//====================================================================================================
[System.Serializable]
public class MEquipPowerupGrowth : BaseMEquipPowerupGrowth
{
}
