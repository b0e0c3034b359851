/*
 * Adds lookups from an evolution row to its equipment and its material list; neither result is
 * cached, so each access queries DatabaseHelper again.
 */
using System;
using System.Collections.Generic;

//====================================================================================================
/*!
	@file	MEquipEvolution.cs
	@brief	マスタデータ_装備強化管理クラス
	@note
					m_equip_evolution
*/
//====================================================================================================
[System.Serializable]
public class MEquipEvolution : BaseMEquipEvolution
{
	public MEquip Equip
	{
		get 
		{ 
			// equip_id is passed to the lookup as a string key.
			return DatabaseHelper.GetMEquipById( equip_id.ToString() );
		}
	}
	public IList<MEquipEvolutionMaterial> GetEquipEvolutionMaterials()
	{
		return DatabaseHelper.GetEquipEvolutionMaterials( material_pattern );
	}
}
