using UnityEngine;

/// <summary>
/// Changes the player's level at init by writing experience points. LV_FIX writes the minimum
/// experience of level value to the current user data, and LV_ADD writes that of the current level
/// plus value to the "Up" user data. If any level lookup returns null, nothing is written.
/// </summary>
public class TutorialCommand_UserParamChange : TutorialCommandCompornent
{
	public enum USER_PARAM_TYPE
	{
		LV_FIX,
		LV_ADD,
	}
	public TutorialCommand_UserParamChange.USER_PARAM_TYPE type;
	public int value;
	public override bool OnInit()
	{
		switch(type)
		{
		case TutorialCommand_UserParamChange.USER_PARAM_TYPE.LV_FIX:
			// If value has no level row, the user is left unchanged.
			MUserLv targetLv = DatabaseHelper.GetUserLvByLv(value);
			if(targetLv != null)
			{
				UserDataManager.instance._UserDataCur.t_user.exp = targetLv.min_exp;
				UserDataManager.instance._UserDataCur.t_user.exp = targetLv.min_exp;
				UserDataManagerBase.UpdateTUser(UserDataManager.instance._UserDataCur.t_user);
			}
			break;
			
		case TutorialCommand_UserParamChange.USER_PARAM_TYPE.LV_ADD:
			// The current level is derived from experience points, not read from a stored level.
			MUserLv currentLv = DatabaseHelper.GetUserLvByPoint(UserDataManager.instance._UserDataCur.t_user.exp);
			if(currentLv != null)
			{
				// Current level 3 with value 2 looks up level 5; a negative value lowers the level
				// when that row exists.
				MUserLv nextLv = DatabaseHelper.GetUserLvByLv(currentLv.lv + value);
				if(nextLv != null)
				{
					// The Up record is created when missing, and the name is copied from the
					// current record.
					if(UserDataManager.instance._UserDataUp.t_user == null)
					{
						UserDataManager.instance._UserDataUp.t_user = new TUser();
						UserDataManager.instance._UserDataUp.t_user.name = UserDataManager.instance._UserDataCur.t_user.name;
					}
					UserDataManager.instance._UserDataUp.t_user.exp = nextLv.min_exp;
					UserDataManagerBase.UpdateTUser(UserDataManager.instance._UserDataUp.t_user);
					// _Level gets the level from before the raise, 3 in the example above, not the
					// new one.
					UserDataManager.instance._Level = currentLv.lv;
				}
			}
			break;
		}
		return true;
	}
	public override bool OnRun()
	{
		return true;
	}
	public override void OnFinish()
	{
		base.OnFinish();
	}
}
