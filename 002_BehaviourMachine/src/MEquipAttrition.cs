using System;

//====================================================================================================
/*!
	@file	MEquipAttrition.cs
	@brief	マスタデータ_装備摩耗管理クラス
	@note
					m_equip_attrition
*/
//====================================================================================================
[System.Serializable]
public class MEquipAttrition : BaseMEquipAttrition
{
}
