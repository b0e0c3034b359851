/*
 * Fetches the list of information notices with an empty-body request and stores the returned array
 * on the user data manager. Each InformationList entry carries the text, a banner, a display
 * window and a read flag.
 */
using System;


[Serializable]
public class ApiInformationSynopticReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiInformationSynopticResult		result;
}

[Serializable]
public class ApiInformationSynopticResult
{
	public InformationList[] information_list;
}

[Serializable]
public class InformationList
{
	public int id;
	public int type;
	public string subject;
	public string body;
	public string banner;
	/// <summary>
	/// The time fields stay as strings exactly as they arrive; nothing here parses them.
	/// </summary>
	public string from_at;
	public string to_at;
	public string created_at;
	public string updated_at;
	public int delete_flag;
	public bool is_read;

}

public class ApiInformationSynoptic : ApiBase<ApiInformationSynopticReceiver, ApiInformationSynoptic>
{
	public ApiInformationSynoptic () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/information/synoptic";
	}


	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		ApiInformationSynopticResult result = GetReceiver().result;

		// Replaces the stored array outright, so entries from an earlier fetch are not kept.
		UserDataManager.instance._InformationList = result.information_list;
	}
}
