/*
 * Asks the server whether an equipment icon file exists by posting the file name as JSON. The
 * receiver has no result field, so ApplyToUserData stores nothing.
 */
using System;
using System.Text;
using LitJson;

[Serializable]
public class ApiIconExistReceiver
{
	public int      master_version;
	public PhotonData  photon;
}

public class ApiIconExist : ApiBase<ApiIconExistReceiver, ApiIconExist>
{
	public ApiIconExist () : base () {

	}
	
	/// <summary>
	/// Static, so it needs no instance: it logs the raw text, then parses it into the receiver with
	/// LitJson.
	/// </summary>
	public static ApiIconExistReceiver GetResult(string aJson)
	{
		DebFunc.Log(aJson);
		
		return JsonMapper.ToObject<ApiIconExistReceiver>(aJson);
	}
	
	protected override string GetApiPath()
	{
		return "/equip/exists";
	}

	public void SendRequest(
		string fileName,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		DebFunc.Log();

		StringBuilder sb = new StringBuilder();
		// The name is pasted into the JSON text as is, so "a.png" gives {"file":"a.png"}.
		sb.Append("{\"file\":\""+fileName+"\"}");

		SetRequestURL(sb.ToString(), aOnSuccess, aOnError);
	}


	protected override void ApplyToUserData()
	{
	}
	
	static void GetIcon(string name){
	}
}
