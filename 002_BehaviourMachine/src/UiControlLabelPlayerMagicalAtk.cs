/*
 * Shows spell_atk truncated to int; without a UserDataManager instance the previous value stays
 * shown.
 */
using UnityEngine;

public class UiControlLabelPlayerMagicalAtk : UiControlLabelInt
{
	protected override void UpdateBoth()
	{
		if(UserDataManager.instance)
		{
			_Value = (int)UserDataManager.instance._BattleParamBase.spell_atk;
		}

		base.UpdateBoth();
	}
}
