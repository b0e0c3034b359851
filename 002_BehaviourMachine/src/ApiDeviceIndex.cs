/*
 * Requests /device/index with no arguments and overwrites the stored device record with the
 * reply's t_user_device. Its receiver has the same fields as ApiDeviceEntory2Receiver except
 * user_id.
 */
using UnityEngine;
using System;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiDeviceIndexReceiver
{
	public int master_version;
	public PhotonData photon;
	public ApiDeviceIndexResult result;
}

[Serializable()]
public class ApiDeviceIndexResult
{
	public TUserDevice t_user_device;
}

//************************************************
//APIリクエストクラス

public class ApiDeviceIndex : ApiBase<ApiDeviceIndexReceiver,ApiDeviceIndex>
{
    protected override string GetApiPath()
    {
        return "/device/index";
    }

    /// <summary>
    /// Success and Error are forwarded unchanged as the completion callbacks.
    /// </summary>
    public void SendRequest(Action Success = null, Action Error = null)
    {
        SetRequestURL(Success, Error);
    }

    protected override void ApplyToUserData()
    {
        UserDataManagerBase.UpdateTUserDevice(GetReceiver().result.t_user_device);
    }
}
