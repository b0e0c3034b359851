/*
 * Registers a novel by scenario id, then replaces the stored novel array with the list the server
 * returns. A static GetResult also parses raw JSON into the receiver with LitJson.
 */
using System;
using System.Text;
using LitJson;

[Serializable]
public class ApiNovelRegistReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public ApiNovelRegistResult		result;
}

[Serializable]
public class ApiNovelRegistResult
{
	public TUserNovel[] t_user_novel;
}

public class ApiNovelRegist : ApiBase<ApiNovelRegistReceiver, ApiNovelRegist>
{
	public ApiNovelRegist () : base () {

	}
	
	public static ApiNovelRegistReceiver GetResult(string aJson)
	{
		DebFunc.Log(aJson);
		
		return JsonMapper.ToObject<ApiNovelRegistReceiver>(aJson);
	}
	
	protected override string GetApiPath()
	{
		return "/novel/regist";
	}

	public void SendRequest(
		int scenario_id,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		DebFunc.Log();

		StringBuilder sb = new StringBuilder();
		// The int id is quoted into a JSON string under novel_id, so scenario 5 gives
		// {"novel_id":"5"}.
		sb.Append("{\"novel_id\":\""+ scenario_id.ToString() +"\"}");

		SetRequestURL(sb.ToString(), aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		UserDataManager.instance._TUserNovel = GetReceiver().result.t_user_novel;
	}
}
