/*
 * Diff label variant that reads the player's level before the diff logic runs.
 */
using UnityEngine;

public class UiControlLabelPlayerLvDiff : UiControlLabelIntDiff
{
	protected override void UpdateBoth()
	{
		_Value = UserDataManager.instance._Level;

		base.UpdateBoth();
	}
}
