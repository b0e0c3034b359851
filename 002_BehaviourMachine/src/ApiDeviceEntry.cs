/*
 * Maps a raw device entry JSON reply with LitJson and returns only its result, which holds the
 * device record; unlike the other parsers, it does not log the input.
 */
using UnityEngine;
using System;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiDeviceEntryResult
{
	public TUserDevice t_user_device;
}

[Serializable()]
public class ApiDeviceEntryReceiver
{
	public int master_version;
	public PhotonData photon;
	public ApiDeviceEntryResult result;
}

public class ApiDeviceEntry
{
	public static ApiDeviceEntryResult GetResult(string aJson)
    {
        return JsonMapper.ToObject<ApiDeviceEntryReceiver>(aJson).result;
	}
}
