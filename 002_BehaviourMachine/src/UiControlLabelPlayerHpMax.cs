/*
 * Shows hp_max; with no UserDataManager instance or a NaN value, int.MaxValue makes the base label
 * blank.
 */
using UnityEngine;

public class UiControlLabelPlayerHpMax : UiControlLabelInt
{
	protected override void UpdateBoth()
	{

		if(UserDataManager.instance && !float.IsNaN(UserDataManager.instance._BattleParamBase.hp_max))
		{
			_Value = (int)UserDataManager.instance._BattleParamBase.hp_max;
		}
		else
		{
			_Value = int.MaxValue;
		}

		base.UpdateBoth();
	}
}
