/*
 * Filter dialog for skill power-up materials with three SkillFilterMode choices: all, active and
 * passive. Each pick stores its mode in value and closes.
 */
using UnityEngine;

public class Panel_FilterDialog_SkillPowerUp_Material : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.SkillFilterMode)value )
		{
		case FilterSortAlgorithms.SkillFilterMode.ALL:
		default:
			// The all button index is the integer value of SkillFilterMode.ALL. ACTIVE is button 1
			// and PASSIVE is button 2.
			return (int)FilterSortAlgorithms.SkillFilterMode.ALL;
		case FilterSortAlgorithms.SkillFilterMode.ACTIVE:
			return 1;
		case FilterSortAlgorithms.SkillFilterMode.PASSIVE:
			return 2;
		}
	}

	public void OnPickAll()
	{
		this.value = (int)FilterSortAlgorithms.SkillFilterMode.ALL;
		this.Close();
	}
	
	public void OnPickActive()
	{
		this.value = (int)FilterSortAlgorithms.SkillFilterMode.ACTIVE;
		this.Close();
	}
	
	public void OnPickPassive()
	{
		this.value = (int)FilterSortAlgorithms.SkillFilterMode.PASSIVE;
		this.Close();
	}
}
