/*
 * Declares reply shapes only. ApiQuestOpenedResult lists areas together with an area type and
 * parameter. PointUp describes a term with from/to time strings, a user group, a commodity type
 * and a correction value.
 */
using UnityEngine;
using System;

[Serializable]
public class ApiQuestOpenedReceiver
{
	public int master_version;
	public int user_id;
	public ApiQuestOpenedResult result;
}
[Serializable]
public class ApiQuestOpenedResult
{
	public Areas[] areas;
    public int area_type;
	public int area_type_param;

}

[Serializable]
public class PointUp{
	public int term_id;
	public string from_at;
	public string to_at;
	public int user_group_id;
	public int commodity_type;
	public int correction;
}
