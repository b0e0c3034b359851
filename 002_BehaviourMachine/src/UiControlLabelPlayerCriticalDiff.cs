/*
 * Diff label variant that reads the critical stat before the diff logic runs.
 */
using UnityEngine;

public class UiControlLabelPlayerCriticalDiff : UiControlLabelIntDiff
{
	protected override void UpdateBoth()
	{
		_Value = (int)UserDataManager.instance._BattleParamBase.critical;

		base.UpdateBoth();
	}
}
