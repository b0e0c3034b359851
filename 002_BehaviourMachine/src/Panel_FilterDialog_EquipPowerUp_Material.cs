/*
 * Filter dialog for powering up with materials, offering four MaterialFilterMode choices. Each
 * pick stores its mode in value and closes.
 */
using UnityEngine;

public class Panel_FilterDialog_EquipPowerUp_Material : Panel_FilterSortDialogBase
{
	/// <summary>
	/// STONE maps to button 1, JEWEL to 2 and SILVER to 3. COMB_ALL and unlisted modes such as GOLD
	/// or ORB map to button 0.
	/// </summary>
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.MaterialFilterMode)value )
		{
		case FilterSortAlgorithms.MaterialFilterMode.COMB_ALL:
		default:
			return 0;
		case FilterSortAlgorithms.MaterialFilterMode.STONE:
			return 1;
		case FilterSortAlgorithms.MaterialFilterMode.JEWEL:
			return 2;
		case FilterSortAlgorithms.MaterialFilterMode.SILVER:
			return 3;
		}
	}

	public void OnPickAll()
	{
		this.value = (int)FilterSortAlgorithms.MaterialFilterMode.COMB_ALL;
		this.Close();
	}
	
	public void OnPickStone()
	{
		this.value = (int)FilterSortAlgorithms.MaterialFilterMode.STONE;
		this.Close();
	}
	
	public void OnPickGem()
	{
		this.value = (int)FilterSortAlgorithms.MaterialFilterMode.JEWEL;
		this.Close();
	}
	
	public void OnPickSilver()
	{
		this.value = (int)FilterSortAlgorithms.MaterialFilterMode.SILVER;
		this.Close();
	}
}
