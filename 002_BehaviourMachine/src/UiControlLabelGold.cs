/*
 * Shows t_user.gold; without a UserDataManager instance the previous value stays.
 */
using UnityEngine;

public class UiControlLabelGold : UiControlLabelInt
{
	protected override void UpdateBoth()
	{
		if(UserDataManager.instance)
		{
			_Value = UserDataManagerBase.t_user.gold;
		}

		base.UpdateBoth();
	}
}
