/*
 * Sort dialog shared by equipment screens with eleven EquipSortMode choices. Each pick method
 * stores its mode in value and closes the dialog, and valueToIndex finds the button to highlight
 * when the dialog opens.
 */
using UnityEngine;

public class Panel_SortDialog_Common : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.EquipSortMode)value )
		{
		case FilterSortAlgorithms.EquipSortMode.EQUIPED:
		default:
			// EQUIPED and any unlisted mode map to the integer value of EQUIPED. The other modes
			// take fixed indices 1 to 10 in the order acquisition, rarity, cost, level, vanilla,
			// fire, ice, thunder, light, dark. The buttons array must follow the same order, or
			// the wrong button is highlighted.
			return (int)FilterSortAlgorithms.EquipSortMode.EQUIPED;

		case FilterSortAlgorithms.EquipSortMode.ACQUISITION:
			return 1;

		case FilterSortAlgorithms.EquipSortMode.RARITY:
			return 2;

		case FilterSortAlgorithms.EquipSortMode.COST:
			return 3;

		case FilterSortAlgorithms.EquipSortMode.LEVEL:
			return 4;

		case FilterSortAlgorithms.EquipSortMode.VANILLA:
			return 5;

		case FilterSortAlgorithms.EquipSortMode.FIRE:
			return 6;

		case FilterSortAlgorithms.EquipSortMode.ICE:
			return 7;

		case FilterSortAlgorithms.EquipSortMode.THUNDER:
			return 8;

		case FilterSortAlgorithms.EquipSortMode.LIGHT:
			return 9;

		case FilterSortAlgorithms.EquipSortMode.DARK:
			return 10;
		}
	}

	public void OnPickEquiped()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.EQUIPED;
		this.Close();
	}
	
	public void OnPickAcquisition()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.ACQUISITION;
		this.Close();
	}
	
	public void OnPickRarity()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.RARITY;
		this.Close();
	}
	
	public void OnPickCost()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.COST;
		this.Close();
	}
	
	public void OnPickLevel()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.LEVEL;
		this.Close();
	}
	
	public void OnPickVanilla()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.VANILLA;
		this.Close();
	}
	
	public void OnPickFire()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.FIRE;
		this.Close();
	}
	
	public void OnPickIce()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.ICE;
		this.Close();
	}
	
	public void OnPickThunder()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.THUNDER;
		this.Close();
	}
	
	public void OnPickLight()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.LIGHT;
		this.Close();
	}
	
	public void OnPickDark()
	{
		this.value = (int)FilterSortAlgorithms.EquipSortMode.DARK;
		this.Close();
	}
}
