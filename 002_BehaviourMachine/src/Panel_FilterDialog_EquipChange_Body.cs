/*
 * Filter dialog for body equipment with three choices. Each pick stores its mode in value and
 * closes. valueToIndex maps ARMOR to button 1, CLOTHES to button 2, and BODY_ALL or any other mode
 * to button 0.
 */
using UnityEngine;

public class Panel_FilterDialog_EquipChange_Body : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.EquipFilterMode)value )
		{
		case FilterSortAlgorithms.EquipFilterMode.BODY_ALL:
		default:
			return 0;
		case FilterSortAlgorithms.EquipFilterMode.ARMOR:
			return 1;
		case FilterSortAlgorithms.EquipFilterMode.CLOTHES:
			return 2;
		}
	}

	public void OnPickAll()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.BODY_ALL;
		this.Close();
	}
	
	public void OnPickArmor()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.ARMOR;
		this.Close();
	}
	
	public void OnPickCloth()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.CLOTHES;
		this.Close();
	}
}
