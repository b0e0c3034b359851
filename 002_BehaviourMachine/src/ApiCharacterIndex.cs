/*
 * Requests /character/index with no arguments and replaces the stored character record with the
 * t_user_character from the reply. The Success and Error callbacks are passed straight to
 * SetRequestURL.
 */
using UnityEngine;
using System;
using LitJson;

//************************************************
//ApiResult

[Serializable()]
public class ApiCharacterIndexReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiCharacterIndexResult result;
}

[Serializable()]
public class ApiCharacterIndexResult
{
	public TUserCharacter t_user_character;
}

//************************************************
//APIリクエストクラス

public class ApiCharacterIndex : ApiBase<ApiCharacterIndexReceiver,ApiCharacterIndex>
{
    protected override string GetApiPath()
    {
        return "/character/index";
    }

    public void SendRequest(Action Success = null, Action Error = null)
    {
        SetRequestURL(Success, Error);
    }

    protected override void ApplyToUserData()
    {
        // Only the character record is applied; the receiver's photon and master_version are
        // ignored.
        UserDataManagerBase.UpdateTUserCharacter(GetReceiver().result.t_user_character);
    }
}
