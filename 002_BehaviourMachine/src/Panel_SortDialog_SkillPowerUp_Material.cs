/*
 * Sort dialog for skill power-up materials with three MaterialSkillSortMode choices: rarity, level
 * and quantity. Each pick stores its mode in value and closes the dialog.
 */
using UnityEngine;

public class Panel_SortDialog_SkillPowerUp_Material : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.MaterialSkillSortMode)value )
		{
		case FilterSortAlgorithms.MaterialSkillSortMode.RARITY:
		default:
			// Rarity and any unlisted mode use the integer value of RARITY as the index. LEVEL is
			// button 1 and QUANTITY is button 2.
			return (int)FilterSortAlgorithms.MaterialSkillSortMode.RARITY;

		case FilterSortAlgorithms.MaterialSkillSortMode.LEVEL:
			return 1;

		case FilterSortAlgorithms.MaterialSkillSortMode.QUANTITY:
			return 2;
		}
	}

	public void OnPickRarity()
	{
		this.value = (int)FilterSortAlgorithms.MaterialSkillSortMode.RARITY;
		this.Close();
	}
	
	public void OnPickLevel()
	{
		this.value = (int)FilterSortAlgorithms.MaterialSkillSortMode.LEVEL;
		this.Close();
	}
	
	public void OnPickQuantity()
	{
		this.value = (int)FilterSortAlgorithms.MaterialSkillSortMode.QUANTITY;
		this.Close();
	}
}
