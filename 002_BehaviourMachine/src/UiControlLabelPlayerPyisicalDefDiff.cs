/*
 * Diff label variant that reads def before the diff logic runs.
 */
using UnityEngine;

public class UiControlLabelPlayerPyisicalDefDiff : UiControlLabelIntDiff
{
	protected override void UpdateBoth()
	{
		_Value = (int)UserDataManager.instance._BattleParamBase.def;

		base.UpdateBoth();
	}
}
