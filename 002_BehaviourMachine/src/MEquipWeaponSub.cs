using System;

//====================================================================================================
/*!
	@file	MEquipWeaponSub.cs
	@brief	マスタデータ_メイン武器固有装備（サブ装備）
	@note
					m_equip_weapon_sub
*/
//====================================================================================================
[System.Serializable]
public class MEquipWeaponSub : BaseMEquipWeaponSub
{
}
