/*
 * Diff label variant that reads atk before the diff logic runs.
 */
using UnityEngine;

public class UiControlLabelPlayerPyisicalAtkDiff : UiControlLabelIntDiff
{
	protected override void UpdateBoth()
	{
		_Value = (int)UserDataManager.instance._BattleParamBase.atk;

		base.UpdateBoth();
	}
}
