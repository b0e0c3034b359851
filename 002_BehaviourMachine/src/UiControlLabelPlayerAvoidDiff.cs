/*
 * Diff label variant that reads the avoid stat before the diff logic runs.
 */
using UnityEngine;

public class UiControlLabelPlayerAvoidDiff : UiControlLabelIntDiff
{
	protected override void UpdateBoth()
	{
		_Value = (int)UserDataManager.instance._BattleParamBase.avoid;

		base.UpdateBoth();
	}
}
