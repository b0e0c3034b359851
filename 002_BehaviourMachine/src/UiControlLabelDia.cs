/*
 * Shows t_user.dia_all; without a UserDataManager instance the previous value stays.
 */
using UnityEngine;

public class UiControlLabelDia : UiControlLabelInt
{
	protected override void UpdateBoth()
	{
		if(UserDataManager.instance)
		{
			_Value = UserDataManagerBase.t_user.dia_all;
		}

		base.UpdateBoth();
	}
}
