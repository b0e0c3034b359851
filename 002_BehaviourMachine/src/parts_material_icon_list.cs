/*
 * Builds the scrolling list of the user's materials, filtered and sorted by the values currently
 * held in the shared filter/sort part, and dims icons that the caller wants excluded. SetListMode
 * with power_up turns on marking: each material whose param_1, read as an equipment type, equals
 * the type given to SetExpUp gets its icon data flagged as it is created. SetExcludeJewel and
 * SetExcludeExp store a flag and at once re-run the alpha pass over the elements the scroll
 * controller has active. That pass caches each element's icon component in a dictionary, so later
 * passes skip the component lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class parts_material_icon_list : parts_icon_list
{
	private bool _ShowExpUp = false;
	private EquipType _ExpUpEquipType;

	public enum ListMode
	{
		power_up,
		material_sell
	}
	public ListMode _ListMode;

	/// <summary>
	/// Only power_up sets _ShowExpUp; nothing here clears it, so switching to material_sell on the
	/// same instance afterwards leaves the marking on.
	/// </summary>
	public void SetListMode(ListMode aListMode)
	{
		_ListMode = aListMode;
		if (_ListMode == ListMode.power_up)
		{
			// 威力強化画面のみ
			_ShowExpUp = true;
		}
	}

	/// <summary>
	/// Sets only the type to compare against; it has an effect only while _ShowExpUp is true.
	/// </summary>
	public void SetExpUp(EquipType aEquipType)
	{
		_ExpUpEquipType = aEquipType;
	}

	protected override void OnInitFilterSort()
	{
	}

	protected override void OnChangeFilterSort()
	{
	}

	public Dictionary<UINewScrollElementParts, parts_material_icon> _PartsMaterialIconDic = new Dictionary<UINewScrollElementParts, parts_material_icon>();

	public override void UpdateListSub()
	{
		// The filter and sort values are stored as ints on the filter/sort part and cast back to
		// the material enums here, so their numbering must match those enums.
		foreach (TUserMaterial userMaterial in FilterSortAlgorithms.GetSorted(FilterSortAlgorithms.GetFiltered(UserDataManager.instance._UserDataCur.t_user_material, (FilterSortAlgorithms.MaterialFilterMode)_PartsFilterSort.filter1Value), (FilterSortAlgorithms.MaterialSkillSortMode)_PartsFilterSort.sortValue, _PartsFilterSort.sortDescending))
		{
			MaterialIconData materialIconData = new MaterialIconData(userMaterial);

			// 威力強化画面
			if (_ShowExpUp)
			{
				EquipType equipType = (EquipType)userMaterial.Material.param_1;
				// For example, with SetExpUp(SWORD), a material whose param_1 casts to SWORD is
				// flagged and every other material is not.
				materialIconData._ExpUp = (_ExpUpEquipType == equipType) ? true : false;
			}

			_NewScrollController.CreateNewScrollElement(materialIconData, true);
		}
	}

	public bool _ExcludeJewel = false;
	public bool _ExcludeExp = false;

	public void SetExcludeJewel(bool aExclude)
	{
		_ExcludeJewel = aExclude;
		SetAlphaInternal();
	}

	public void SetExcludeExp(bool aExclude)
	{
		_ExcludeExp = aExclude;
		SetAlphaInternal();
	}

	/// <summary>
	/// Silver and stone follow the exp flag and jewel follows the jewel flag, at 0.5 when excluded
	/// and 1 otherwise; gold and orb are skipped and keep their current alpha.
	/// </summary>
	private void SetAlphaInternal()
	{
		for (int i = 0; i < _NewScrollController._ActiveList.Count; i++)
		{
			if (_PartsMaterialIconDic.ContainsKey(_NewScrollController._ActiveList[i]) == false)
			{
				// Caching by element relies on the scroll controller reusing the same element
				// objects; each new element costs one GetComponent call, the first time only.
				_PartsMaterialIconDic.Add(_NewScrollController._ActiveList[i], _NewScrollController._ActiveList[i].GetComponent<parts_material_icon>());
			}
			parts_material_icon partsMaterialIcon = _PartsMaterialIconDic[_NewScrollController._ActiveList[i]];
			// Assumes every active element carries MaterialIconData, as UpdateListSub creates; any
			// other data type would fail this cast.
			TUserMaterial userMaterial = ((MaterialIconData)partsMaterialIcon._Obj)._TUserMaterial;

			switch (userMaterial.Material.GetMaterialType())
			{
				case MaterialType.gold:
					break;
				case MaterialType.silver:
					if (_ExcludeExp == true)
					{
						partsMaterialIcon.SetAlpha(0.5f);
					}
					else
					{
						partsMaterialIcon.SetAlpha(1f);
					}
					break;
				case MaterialType.stone:
					if (_ExcludeExp == true)
					{
						partsMaterialIcon.SetAlpha(0.5f);
					}
					else
					{
						partsMaterialIcon.SetAlpha(1f);
					}
					break;
				case MaterialType.jewel:
					if (_ExcludeJewel == true)
					{
						partsMaterialIcon.SetAlpha(0.5f);
					}
					else
					{
						partsMaterialIcon.SetAlpha(1f);
					}
					break;
				case MaterialType.orb:
					break;
			}
		}
	}
}
