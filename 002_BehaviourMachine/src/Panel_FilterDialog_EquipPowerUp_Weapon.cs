/*
 * Filter dialog for power-up equipment offering all, the three equipment groups and five weapon
 * types. Each pick stores its EquipFilterMode in value and closes the dialog.
 */
using UnityEngine;

public class Panel_FilterDialog_EquipPowerUp_Weapon : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.EquipFilterMode)value )
		{
		case FilterSortAlgorithms.EquipFilterMode.ALL:
		default:
			// The all case returns the integer value of EquipFilterMode.ALL rather than a literal,
			// so its button index follows that enum value. Unlisted modes, including the armor,
			// clothes, helm, cap and capable modes, also land on that button. The other cases take
			// fixed indices 1 to 8 in the order weapon, head, body, sword, axe, lance, wand,
			// knuckle.
			return (int)FilterSortAlgorithms.EquipFilterMode.ALL;
		case FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL:
			return 1;
		case FilterSortAlgorithms.EquipFilterMode.HEAD_ALL:
			return 2;
		case FilterSortAlgorithms.EquipFilterMode.BODY_ALL:
			return 3;
		case FilterSortAlgorithms.EquipFilterMode.SWORD:
			return 4;
		case FilterSortAlgorithms.EquipFilterMode.AXE:
			return 5;
		case FilterSortAlgorithms.EquipFilterMode.LANCE:
			return 6;
		case FilterSortAlgorithms.EquipFilterMode.WAND:
			return 7;
		case FilterSortAlgorithms.EquipFilterMode.KNUCKLE:
			return 8;
		}
	}

	public void OnPickAll()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.ALL;
		this.Close();
	}
	
	public void OnPickWeapon()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL;
		this.Close();
	}
	
	public void OnPickHead()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.HEAD_ALL;
		this.Close();
	}
	
	public void OnPickBody()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.BODY_ALL;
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
