/*
 * Reads hp before the diff logic runs, using int.MaxValue when there is no UserDataManager
 * instance or hp is NaN.
 */
using UnityEngine;

public class UiControlLabelPlayerHpDiff : UiControlLabelIntDiff
{
	protected override void UpdateBoth()
	{
		if(UserDataManager.instance && !float.IsNaN(UserDataManager.instance._BattleParamBase.hp))
		{
			_Value = (int)UserDataManager.instance._BattleParamBase.hp;
		}
		else
		{
			_Value = int.MaxValue;
		}

		base.UpdateBoth();
	}
}
