/*
 * Shows the player's level, keeping the last value without a UserDataManager instance.
 */
using UnityEngine;

public class UiControlLabelPlayerLv : UiControlLabelInt
{
	protected override void UpdateBoth()
	{
		if(UserDataManager.instance)
		{
			_Value = UserDataManager.instance._Level;
		}

		base.UpdateBoth();
	}
}
