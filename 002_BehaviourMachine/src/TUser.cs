/*
 * Adds values derived from the user record: the level taken from experience through the level
 * table, total diamonds, max-level and tutorial checks, and a display prefix from the currently
 * selected title.
 */
using System;

[System.Serializable]
public class TUser : BaseTUser
{
	public TUser(){}

	public int level
	{
		get
		{
			// When no level row matches exp, level falls back to max_lv, which also makes isLvMax
			// true.
			MUserLv mUserLv = DatabaseHelper.GetUserLevelByExp(exp);
			if (mUserLv == null) {
				return max_lv;
			}
			return DatabaseHelper.GetUserLevelByExp(exp).lv;
		}
	}

	public int dia_all
	{
		get
		{
			return this.dia + this.dia_charge;
		}
	}

	public bool isLvMax
	{
		get
		{
			return level >= max_lv;
		}
	}

	public string titleName
	{
		get
		{
			return TitleName()+"\n"+name;
		}
	}

	public string title
	{
		get
		{
			return TitleName();
		}
	}
		

	public MUserLvParams mUserLvParams
	{
		get {
			return DatabaseHelper.GetUserParamsByLevel(level);
		}
	}

	string TitleName()
	{
		var titleName = string.Empty;
		// Titles are read from the manager's current user data, not from this record. If several
		// titles are selected the last one wins; if none is selected the result is empty.
		foreach( TUserTitle t in UserDataManager.instance._UserDataCur.t_user_title)
		{
			if( 1 ==t.selected)
			{
				var mTitle = DatabaseHelper.GetMTitle(t.title_id);
				titleName = mTitle.name + " ";
			}
		}
		return titleName;
	}

	public bool isTutorialUser
	{
		get
		{
			return this.tutorial < 999;
		}
	}
}
