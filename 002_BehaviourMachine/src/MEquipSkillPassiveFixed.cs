using System;

//====================================================================================================
/*!
	@file	MEquipSkillPassiveFixed.cs
	@brief	マスタデータ_装備パッシブ確定スキル
	@note
					m_equip_skill_passive_fixed
*/
//====================================================================================================
[System.Serializable]
public class MEquipSkillPassiveFixed : BaseMEquipSkillPassiveFixed
{
}
