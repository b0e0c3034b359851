/*
 * Shows the user's equipment as icons for decomposition. It works from a private copy of the equip
 * collection, taken again on each enable, so RemoveTUserEquip can drop items locally before the
 * next refresh. Filter mode, sort mode and direction are static, so the choice carries over
 * between instances: OnInitFilterSort pushes them into the filter/sort part and OnChangeFilterSort
 * reads them back. UpdateListSub filters and sorts the copy, then builds one scroll element per
 * item, marking those over the cost limit.
 */
using System;
using System.Collections.Generic;

public class parts_decomposition_equip_icon_list : parts_icon_list {
	static FilterSortAlgorithms.EquipFilterMode filterMode;
	static FilterSortAlgorithms.EquipSortMode sortMode;
	static bool sortDescending = true;

	int _CostOver;

	List<TUserEquip> tempUserEquipList = new List<TUserEquip>();

	protected override void OnEnableRun() {
		base.OnEnableRun();

		tempUserEquipList.Clear();

		foreach ( TUserEquip userEquip in UserDataManagerBase.t_user_equip ) {
			tempUserEquipList.Add( userEquip );
		}
	}

	protected override void OnInitFilterSort() {
		_PartsFilterSort.filter1Type = parts_filter_sort.FilterDialogType.Panel_FilterDialog_EquipPowerUp_Weapon;
		_PartsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_Common;

		_PartsFilterSort.filter1Value = (int)filterMode;
		_PartsFilterSort.sortValue = (int)sortMode;
		_PartsFilterSort.sortDescending = sortDescending;
	}

	protected override void OnChangeFilterSort() {
		filterMode = (FilterSortAlgorithms.EquipFilterMode)_PartsFilterSort.filter1Value;
		sortMode = (FilterSortAlgorithms.EquipSortMode)_PartsFilterSort.sortValue;
		sortDescending = _PartsFilterSort.sortDescending;
	}

	public override void UpdateListSub(){
		foreach( TUserEquip tUserEquip in FilterSortAlgorithms.GetSorted( FilterSortAlgorithms.GetFiltered( tempUserEquipList, filterMode ), sortMode, sortDescending ) ) {
			EquipIconData equipIconData = new EquipIconData( tUserEquip ); 
			equipIconData._LabelMode = sortMode;
			// Example: with _CostOver 30, an item costing 30 or more is marked; with 0 or less, no
			// item is marked.
			equipIconData._CostOver = ( _CostOver > 0 && tUserEquip.Equip.cost >= _CostOver ) ;
			_NewScrollController.CreateNewScrollElement<EquipIconData>( equipIconData, true );
		}
	}

	public void SetCostOver( int aCostOver ) {
		_CostOver = aCostOver;
	}

	public void RemoveTUserEquip(TUserEquip removeEquip){
		if(0 == tempUserEquipList.Count)
			return;

		tempUserEquipList.Remove(removeEquip);
	}
}
