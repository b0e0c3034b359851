/*
 * Shows the player's battle avoid stat, truncated to int.
 */
using UnityEngine;

public class UiControlLabelPlayerAvoid : UiControlLabelInt
{
	protected override void UpdateBoth()
	{
		_Value = (int)UserDataManager.instance._BattleParamBase.avoid;

		base.UpdateBoth();
	}
}
