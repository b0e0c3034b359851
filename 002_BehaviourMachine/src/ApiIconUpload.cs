/*
 * Uploads an equipment icon by sending a file name and the Base64 text of its bytes as one JSON
 * object. The receiver has no result field, and ApplyToUserData writes nothing back to user data.
 */
using System;
using System.Collections;
using LitJson;

[Serializable]
public class ApiIconUploadReceiver
{
	public int      master_version;
	public PhotonData  photon;
}

public class ApiIconUpload : ApiBase<ApiIconUploadReceiver, ApiIconUpload>
{
	public ApiIconUpload () : base () {

	}
	
	public static ApiIconUploadReceiver GetResult(string aJson)
	{
		DebFunc.Log(aJson);
		
		return JsonMapper.ToObject<ApiIconUploadReceiver>(aJson);
	}
	
	protected override string GetApiPath()
	{
		return "/equip/upload";
	}

	public void SendRequest(
		string field,
		string name,
		byte[] binary,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		DebFunc.Log();
		
		var ht = new Hashtable();
		
		ht["file_name"] = name;
		// Base64 turns raw bytes into text that fits inside a JSON string; 3 input bytes become 4
		// characters.
		ht["file_data"] = Convert.ToBase64String(binary);
		
		SetRequestURL(CollectionUtils.ToJson(ht), aOnSuccess, aOnError);
	}
	
	public void Success(object responce)
	{
	}

	protected override void ApplyToUserData()
	{
	}
}
