/*
 * Declares the response shape for an active quest request, with a timestamp and an invite version.
 */
using System;

[Serializable]
public class ApiQuestActiveReceiver
{
	public int timestamp;
	public int				master_version;
	public int				invite_version;
	public int				user_id;
	public ApiQuestActiveResult		result;
}
