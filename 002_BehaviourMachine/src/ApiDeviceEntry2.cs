/*
 * Sends a request with no arguments to /device/entry through ApiBase and, once the reply arrives,
 * applies its t_user_device to the stored device record. Unlike ApiDeviceEntry, which only parses
 * a JSON string, this class issues the request itself.
 */
using UnityEngine;
using System;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiDeviceEntory2Result
{
    public TUserDevice t_user_device;
}
    
//************************************************
//ApiReceiver

[Serializable()]
public class ApiDeviceEntory2Receiver
{
    public int master_version;
    public PhotonData photon;
    public int user_id;
    public ApiDeviceEntory2Result result;
}

//************************************************
//APIリクエストクラス

public class ApiDeviceEntory2 : ApiBase<ApiDeviceEntory2Receiver,ApiDeviceEntory2>
{
    protected override string GetApiPath()
    {
        return "/device/entry";
    }

    public void SendRequest(
        Action aOnSuccess = null, Action aOnError = null)
    {
        SetRequestURL(aOnSuccess, aOnError);
    }

    protected override void ApplyToUserData()
    {
        UserDataManagerBase.UpdateTUserDevice(GetReceiver().result.t_user_device);
    }
}
