/*
 * Resolves material_id to an MMaterial once and stamps this row's num onto it before caching.
 */
using System;

//====================================================================================================
/*!
	@file	MEquipResolution.cs
	@brief	マスタデータ_装備分解クラス
	@note	
					m_equip_resolution
*/
//====================================================================================================
[System.Serializable]
public class MEquipResolution : BaseMEquipResolution
{
	MMaterial _material;
	public MMaterial MMaterial
	{
		get 
		{ 
			if( _material == null )
			{
				_material = DatabaseHelper.GetMaterialById( material_id );
				// num is set only on the first lookup; later changes to this row's num are not
				// carried over.
				_material.num = num;
			}
			return _material; 
		}
	}
}
