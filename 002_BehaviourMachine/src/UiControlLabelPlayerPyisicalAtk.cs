/*
 * Shows atk truncated to int; without a UserDataManager instance the previous value stays shown.
 */
using UnityEngine;

public class UiControlLabelPlayerPyisicalAtk : UiControlLabelInt
{
	protected override void UpdateBoth()
	{
		if(UserDataManager.instance)
		{
			_Value = (int)UserDataManager.instance._BattleParamBase.atk;
		}

		base.UpdateBoth();
	}
}
