/*
 * Adds lookups for a material record. Its master material is kept after the first lookup, and its
 * composite term is queried on every access. Composite skill and jewel rows are fetched by the
 * given ids, and the icon loaders and path getters forward to the master material.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserMaterial : BaseTUserMaterial
{
	private MMaterial _material = null;
	public MMaterial Material {
		get {
			if (_material == null) {
				_material = DatabaseHelper.GetMaterialById (this.material_id);
			}
			return _material;
		}
	}

	public MMaterialCompositeTerm MaterialCompositeTerm {
		get {
			// Keyed by material_id as a string and not cached.
			return DatabaseHelper.GetMaterialCompositeTermById (this.material_id.ToString ());
		}
	}

	public MMaterialCompositeSkill GetMaterialCompositeSkill (int base_skill_id, int base_skill_lv, int skill_id, int lv)
	{
		return DatabaseHelper.GetMaterialCompositeSkill (base_skill_id, base_skill_lv, skill_id, lv);
	}

	public MMaterialCompositeJewel GetMaterialCompositeJewel (int base_materila_id, int material_id)
	{
		return DatabaseHelper.GetMaterialCompositeJewel (base_materila_id, material_id);
	}
		
	public Texture2D LoadIconImage128 ()
	{
		return Material.LoadIconImage128 ();
	}
		
	public string GetPathLoadIconImage128 ()
	{
		return Material.GetPathLoadIconImage128 ();
	}

	public Texture2D LoadIconImage256 ()
	{
		return Material.LoadIconImage256 ();
	}

	public string GetPathLoadIconImage256 ()
	{
		return Material.GetPathLoadIconImage256 ();
	}
}
