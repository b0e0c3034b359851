/*
 * Resolves material_id to its MMaterial row on first access and keeps it in _material.
 */
using System;

//====================================================================================================
/*!
	@file	MEquipEvolutionMaterial.cs
	@brief	マスタデータ_装備強化素材管理クラス
	@note
					m_equip_evolution_material
*/
//====================================================================================================
[System.Serializable]
public class MEquipEvolutionMaterial : BaseMEquipEvolutionMaterial
{
	MMaterial _material;
	public MMaterial Material
	{
		get 
		{ 
			// A null lookup is not cached, so it is retried on each access.
			if( _material == null )
			{
				_material = DatabaseHelper.GetMaterialById( material_id );
			}
			return _material; 
		}
	}
}
