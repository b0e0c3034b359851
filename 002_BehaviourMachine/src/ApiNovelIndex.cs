/*
 * Fetches the user's novel records with an empty-body request and replaces the stored novel array
 * with the result.
 */
using System;

[Serializable]
public class ApiNovelIndexReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiNovelIndexResult		result;
}

[Serializable]
public class ApiNovelIndexResult
{
	public TUserNovel[] t_user_novel;
}

public class ApiNovelIndex : ApiBase<ApiNovelIndexReceiver, ApiNovelIndex>
{
	public ApiNovelIndex () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/novel/index";
	}


	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		// This is a plain assignment, not a merge helper, and the novel registration and panel
		// index requests write the same field.
		UserDataManager.instance._TUserNovel = GetReceiver().result.t_user_novel;
	}
}
