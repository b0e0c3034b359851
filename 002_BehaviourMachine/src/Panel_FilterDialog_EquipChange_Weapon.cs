/*
 * Filter dialog for weapon types. Each pick method stores its EquipFilterMode in value and closes
 * the dialog, and valueToIndex finds the button to highlight for a stored mode.
 */
using UnityEngine;

public class Panel_FilterDialog_EquipChange_Weapon : Panel_FilterSortDialogBase
{
	/// <summary>
	/// The buttons array must be ordered all, sword, axe, lance, wand, knuckle to match these
	/// indices. Any mode not listed, such as a head or body mode, selects button 0.
	/// </summary>
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.EquipFilterMode)value )
		{
		case FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL:
		default:
			return 0;
		case FilterSortAlgorithms.EquipFilterMode.SWORD:
			return 1;
		case FilterSortAlgorithms.EquipFilterMode.AXE:
			return 2;
		case FilterSortAlgorithms.EquipFilterMode.LANCE:
			return 3;
		case FilterSortAlgorithms.EquipFilterMode.WAND:
			return 4;
		case FilterSortAlgorithms.EquipFilterMode.KNUCKLE:
			return 5;
		}
	}
	
	public void OnPickAll()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL;
		this.Close();
	}
	
	public void OnPickSword()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.SWORD;
		this.Close();
	}
	
	public void OnPickAxe()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.AXE;
		this.Close();
	}
	
	public void OnPickLance()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.LANCE;
		this.Close();
	}
	
	public void OnPickWand()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.WAND;
		this.Close();
	}
	
	public void OnPickKnuckle()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.KNUCKLE;
		this.Close();
	}
}
