/*
 * Sort dialog for skill-set materials with two MaterialSkillSortMode choices, rarity and level.
 * Each pick stores its mode in value and closes.
 */
using UnityEngine;

public class Panel_SortDialog_SkillSet_Material : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.MaterialSkillSortMode)value )
		{
		case FilterSortAlgorithms.MaterialSkillSortMode.RARITY:
		default:
			// QUANTITY has no button here, so it falls to the default and highlights the rarity
			// button.
			return (int)FilterSortAlgorithms.MaterialSkillSortMode.RARITY;

		case FilterSortAlgorithms.MaterialSkillSortMode.LEVEL:
			return 1;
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
}
