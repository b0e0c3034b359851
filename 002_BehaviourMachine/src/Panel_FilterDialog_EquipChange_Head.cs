/*
 * Filter dialog for head equipment with three choices. Each pick stores its mode in value and
 * closes. valueToIndex maps HELM to button 1, CAP to button 2, and HEAD_ALL or any other mode to
 * button 0.
 */
using UnityEngine;

public class Panel_FilterDialog_EquipChange_Head : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.EquipFilterMode)value )
		{
		case FilterSortAlgorithms.EquipFilterMode.HEAD_ALL:
		default:
			return 0;
		case FilterSortAlgorithms.EquipFilterMode.HELM:
			return 1;
		case FilterSortAlgorithms.EquipFilterMode.CAP:
			return 2;
		}
	}
	
	public void OnPickAll()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.HEAD_ALL;
		this.Close();
	}
	
	public void OnPickHelm()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.HELM;
		this.Close();
	}
	
	public void OnPickCap()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.CAP;
		this.Close();
	}
}
