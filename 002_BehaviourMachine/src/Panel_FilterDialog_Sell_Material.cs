/*
 * Filter dialog for selling materials with six MaterialFilterMode choices. Each pick stores its
 * mode in value and closes the dialog.
 */
using UnityEngine;

public class Panel_FilterDialog_Sell_Material : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.MaterialFilterMode)value )
		{
		case FilterSortAlgorithms.MaterialFilterMode.SELL_All:
		// COMB_ALL shares the all case here, and that button index is the integer value of
		// SELL_All. Other unlisted modes land there too. The remaining cases take fixed indices 1
		// to 5 in the order stone, jewel, gold, silver, orb, which must match the button order.
		case FilterSortAlgorithms.MaterialFilterMode.COMB_ALL:
		default:
			return (int)FilterSortAlgorithms.MaterialFilterMode.SELL_All;
		case FilterSortAlgorithms.MaterialFilterMode.STONE:
			return 1;
		case FilterSortAlgorithms.MaterialFilterMode.JEWEL:
			return 2;
		case FilterSortAlgorithms.MaterialFilterMode.GOLD:
			return 3;
		case FilterSortAlgorithms.MaterialFilterMode.SILVER:
			return 4;
		case FilterSortAlgorithms.MaterialFilterMode.ORB:
			return 5;
		}
	}

	public void OnPickAll()
	{
		this.value = (int)FilterSortAlgorithms.MaterialFilterMode.SELL_All;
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
	
	public void OnPickGold()
	{
		this.value = (int)FilterSortAlgorithms.MaterialFilterMode.GOLD;
		this.Close();
	}
	
	public void OnPickSilver()
	{
		this.value = (int)FilterSortAlgorithms.MaterialFilterMode.SILVER;
		this.Close();
	}
	
	public void OnPickOrb()
	{
		this.value = (int)FilterSortAlgorithms.MaterialFilterMode.ORB;
		this.Close();
	}
}
