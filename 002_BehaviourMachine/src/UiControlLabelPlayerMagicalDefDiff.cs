/*
 * Diff label variant that reads spell_def before the diff logic runs.
 */
using UnityEngine;

public class UiControlLabelPlayerMagicalDefDiff : UiControlLabelIntDiff
{
	protected override void UpdateBoth()
	{
		_Value = (int)UserDataManager.instance._BattleParamBase.spell_def;

		base.UpdateBoth();
	}
}
