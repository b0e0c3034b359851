using System;

//====================================================================================================
/*!
	@file	MEquipPowerupJewelCost.cs
	@brief	マスタデータ_装備強化宝石消費
	@note
					m_equip_powerup_jewel_cost
*/
//====================================================================================================
[System.Serializable]
public class MEquipPowerupJewelCost : BaseMEquipPowerupJewelCost
{
}
