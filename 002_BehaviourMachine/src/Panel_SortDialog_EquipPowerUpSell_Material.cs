/*
 * Sort dialog for materials when powering up or selling equipment, with two MaterialSkillSortMode
 * choices. Each pick stores its mode in value and closes.
 */
using UnityEngine;

public class Panel_SortDialog_EquipPowerUpSell_Material : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.MaterialSkillSortMode)value )
		{
		case FilterSortAlgorithms.MaterialSkillSortMode.RARITY:
		// LEVEL has no button here, so it highlights the rarity button, as does any unlisted mode.
		case FilterSortAlgorithms.MaterialSkillSortMode.LEVEL:
		default:
			return (int)FilterSortAlgorithms.MaterialSkillSortMode.RARITY;
		
		case FilterSortAlgorithms.MaterialSkillSortMode.QUANTITY:
			return 1;
		}
	}
	
	public void OnPickRarity()
	{
		this.value = (int)FilterSortAlgorithms.MaterialSkillSortMode.RARITY;
		this.Close();
	}
	
	public void OnPickQuantity()
	{
		this.value = (int)FilterSortAlgorithms.MaterialSkillSortMode.QUANTITY;
		this.Close();
	}
}
