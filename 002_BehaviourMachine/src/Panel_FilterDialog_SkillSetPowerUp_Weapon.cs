/*
 * Filter dialog for skill-set power-up equipment offering all, capable, the three equipment groups
 * and five weapon types. Each pick stores its EquipFilterMode in value and closes the dialog.
 */
using UnityEngine;

public class Panel_FilterDialog_SkillSetPowerUp_Weapon : Panel_FilterSortDialogBase
{
	protected override int valueToIndex( int value )
	{
		switch( (FilterSortAlgorithms.EquipFilterMode)value )
		{
		case FilterSortAlgorithms.EquipFilterMode.ALL:
		default:
			// The all case returns the integer value of EquipFilterMode.ALL, so its button index
			// follows that enum value. Unlisted modes such as armor, clothes, helm and cap land on
			// that button too. The rest take fixed indices 1 to 9 in the order capable, weapon,
			// head, body, sword, axe, lance, wand, knuckle, which must match the button order.
			return (int)FilterSortAlgorithms.EquipFilterMode.ALL;
		case FilterSortAlgorithms.EquipFilterMode.CAPABLE:
			return 1;
		case FilterSortAlgorithms.EquipFilterMode.WEAPON_ALL:
			return 2;
		case FilterSortAlgorithms.EquipFilterMode.HEAD_ALL:
			return 3;
		case FilterSortAlgorithms.EquipFilterMode.BODY_ALL:
			return 4;
		case FilterSortAlgorithms.EquipFilterMode.SWORD:
			return 5;
		case FilterSortAlgorithms.EquipFilterMode.AXE:
			return 6;
		case FilterSortAlgorithms.EquipFilterMode.LANCE:
			return 7;
		case FilterSortAlgorithms.EquipFilterMode.WAND:
			return 8;
		case FilterSortAlgorithms.EquipFilterMode.KNUCKLE:
			return 9;
		}
	}

	public void OnPickAll()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.ALL;
		this.Close();
	}
	
	public void OnPickCapable()
	{
		this.value = (int)FilterSortAlgorithms.EquipFilterMode.CAPABLE;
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
