/*
 * Lists owned equipment as icons and can dim the ones that do not fit a selection. UpdateListSub
 * keeps no filter state of its own. Each time it reads filter, sort mode and direction from the
 * filter/sort part, then builds one scroll element per item. SetAlphaType stores the allowed equip
 * types and the equipped-inclusion flag, then applies alpha to the currently active scroll
 * elements. Each element's parts_equip_icon component is cached in _PartsEquipIconDic, so
 * GetComponent runs once per element.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class parts_equip_icon_list : parts_icon_list {

	int _CostOver;

	public List<EquipType> _EquipTypeIncludeList;
	public bool _IncludeEquipped;

	public Dictionary<UINewScrollElementParts,parts_equip_icon> _PartsEquipIconDic = new Dictionary<UINewScrollElementParts, parts_equip_icon>();

	protected override void OnInitFilterSort() {
		_PartsFilterSort.sortType = parts_filter_sort.SortDialogType.Panel_SortDialog_Common;
	}

	protected override void OnChangeFilterSort() {
	}

	public override void UpdateListSub(){
		IEnumerable<TUserEquip> sorted = FilterSortAlgorithms.GetSorted( FilterSortAlgorithms.GetFiltered( UserDataManagerBase.t_user_equip, (FilterSortAlgorithms.EquipFilterMode)_PartsFilterSort.filter1Value ), (FilterSortAlgorithms.EquipSortMode)_PartsFilterSort.sortValue, _PartsFilterSort.sortDescending );
		foreach( TUserEquip tUserEquip in sorted ) {
			EquipIconData equipIconData = new EquipIconData( tUserEquip ); 
			equipIconData._LabelMode = (FilterSortAlgorithms.EquipSortMode)_PartsFilterSort.sortValue;
			// Same cost rule as elsewhere: with a limit of 30, costs of 30 and above are marked,
			// and a limit of 0 marks nothing.
			equipIconData._CostOver = ( _CostOver > 0 && tUserEquip.Equip.cost >= _CostOver ) ;
			_NewScrollController.CreateNewScrollElement<EquipIconData>( equipIconData, true );
		}
	}

	public void SetCostOver( int aCostOver ) {
		_CostOver = aCostOver;
	}



	public void SetAlphaType( List<EquipType> aEquipTypeIncludeList, bool aIncludeEquipped ) {
		_EquipTypeIncludeList = aEquipTypeIncludeList;
		_IncludeEquipped = aIncludeEquipped;

		SetAlphaInternal();
	}

	void SetAlphaInternal() {
		// With no include list set, alpha is left alone. Elements created after this call are only
		// dimmed when SetAlphaType runs again.
		if ( _EquipTypeIncludeList == null ) return;

		for( int i = 0; i < _NewScrollController._ActiveList.Count; i ++ ) {
			if ( ! _PartsEquipIconDic.ContainsKey( _NewScrollController._ActiveList[i] ) ) {
				_PartsEquipIconDic.Add( _NewScrollController._ActiveList[i], _NewScrollController._ActiveList[i].GetComponent<parts_equip_icon>() );
			}

			parts_equip_icon partsEquipIcon = _PartsEquipIconDic[_NewScrollController._ActiveList[i]];
			
			// Assumes each active element was substantiated with EquipIconData, otherwise this
			// cast fails. Allowed types get alpha 1, except that equipped or dressed items get 0.5
			// when _IncludeEquipped is false. Every other type gets 0.5.
			TUserEquip tUserEquip = ((EquipIconData)partsEquipIcon._Obj)._TUserEquip;
			
			//Include判定
			if( _EquipTypeIncludeList.Contains( tUserEquip.Equip.GetEquipType() ) ) {
				//開放時に装備中を含める
				if( _IncludeEquipped ) {
					//完全に開放する
					partsEquipIcon.SetAlpha( 1f );
				}
				else {
					//開放しない場合
					if( partsEquipIcon.isEquipped || partsEquipIcon.isDressed ) {
						//半透明で開放する
						partsEquipIcon.SetAlpha( 0.5f );
					}
					else {
						//開放する
						partsEquipIcon.SetAlpha( 1f );
					}
				}
			}
			else {
				//半透明で開放する
				partsEquipIcon.SetAlpha( 0.5f );
			}
		}
	}
}
