using System;

//====================================================================================================
/*!
	@file	MEquipOverwrite.cs
	@brief	マスタデータ_装備上書きデータ
	@note
					m_equip_overwrite
*/
//====================================================================================================
[System.Serializable]
public class MEquipOverwrite : BaseMEquipOverwrite
{
}
