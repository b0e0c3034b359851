/*
 * Diff label variant that reads spell_atk before the diff logic runs.
 */
using UnityEngine;

public class UiControlLabelPlayerMagicalAtkDiff : UiControlLabelIntDiff
{
	protected override void UpdateBoth()
	{
		_Value = (int)UserDataManager.instance._BattleParamBase.spell_atk;

		base.UpdateBoth();
	}
}
