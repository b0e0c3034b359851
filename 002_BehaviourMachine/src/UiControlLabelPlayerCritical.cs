/*
 * Shows the player's battle critical stat, truncated to int.
 */
using UnityEngine;

public class UiControlLabelPlayerCritical : UiControlLabelInt
{
	protected override void UpdateBoth()
	{
		_Value = (int)UserDataManager.instance._BattleParamBase.critical;

		base.UpdateBoth();
	}
}
